/*
 * Android launcher activity that hosts the Xamarin.Forms app in portrait orientation. OnCreate
 * assigns the tab and toolbar layouts, initializes Forms, and turns the notification type carried
 * in the launch intent into Settings.OpeningDirection before LoadApplication constructs App.
 * OnStart starts MyService and cancels shown notifications, and the resume, pause and stop
 * callbacks record the matching state in Settings.ApplicationState.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Xamarin.Forms;
using GalnoNor.Droid.Helpers;
using GalnoNor.Droid.Services;
using GalnoNor.Droid.View;
using GalnoNor.Views.Pages;

namespace GalnoNor.Droid
{
	[Activity (Label = "Jane Doe", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges =  ConfigChanges.ScreenSize | ConfigChanges.Orientation,ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		protected override void OnCreate (Bundle bundle)
		{
			// Both layouts are assigned before base.OnCreate so the base activity picks them up.
			TabLayoutResource = Resource.Layout.Tabbar;
			ToolbarResource = Resource.Layout.Toolbar;

			base.OnCreate (bundle);

			Xamarin.Forms.Forms.Init (this, bundle);
			setOpeningDirection();
			LoadApplication (new App ());
		}

		private void setOpeningDirection()
		{
			var bundle = Intent.Extras;
			// A launch without the notification bundle resets OpeningDirection to MainPage.
			if (bundle != null && bundle.ContainsKey("notificationtypebundle"))
			{
				// The outer extras only show that the key exists; the notification data sits in a
				// nested bundle under that same key.
				bundle = Intent.GetBundleExtra("notificationtypebundle");
				if (bundle!=null)
				{
					// GetInt returns 0 when "notificationtype" is absent, and that 0 is then cast
					// to NotificationType.
					var notificationType = (NotificationType)bundle.GetInt("notificationtype");
					switch (notificationType)
					{
						case NotificationType.NewAnnouncement:
							Settings.OpeningDirection=OPENINGDIRECTION.MainPage;
							break;
						case NotificationType.NewMessage:
							Settings.OpeningDirection = OPENINGDIRECTION.Message;
							break;
						case NotificationType.NewRecourse:
							Settings.OpeningDirection = OPENINGDIRECTION.Recourse;
							break;
						case NotificationType.RecourseAccepted:
							Settings.OpeningDirection = OPENINGDIRECTION.MainPage;
							break;
						// Any other type leaves OpeningDirection at the value Settings already
						// holds.
						default:
							break;
					}
				}
				else
					Settings.OpeningDirection = OPENINGDIRECTION.MainPage;				
			}
			else
				Settings.OpeningDirection = OPENINGDIRECTION.MainPage;		
		}

		private void ClearAllNotifications()
		{
			try
			{
				NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
				notificationManager.CancelAll();
			}
			catch { }
		}

		protected override void OnStart()
		{
			base.OnStart();
			
			try
			{
				Intent serviceIntent = new Intent(this, typeof(MyService));
				StartService(serviceIntent);
				// This shares a try block with StartService, so if starting the service throws,
				// the notifications are not cleared.
				ClearAllNotifications();
			}
			catch { }		
		}

		protected override void OnResume()
		{
			base.OnResume();		
			try
			{
				Helpers.Settings.ApplicationState = ApplicationStates.Resumed;
			}
			catch { }
		}

		protected override void OnPause()
		{
			base.OnPause();	
			try
			{
				Helpers.Settings.ApplicationState = ApplicationStates.Paused;
			}
			catch { }
		}

		protected override void OnStop()
		{
			try
			{				
				// Unlike the other callbacks, the state is written here before the base method is
				// called.
				Helpers.Settings.ApplicationState = ApplicationStates.Stopped;
			}
			catch { }
			base.OnStop();
		}
	}
}
