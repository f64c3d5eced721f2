/*
 * Shows a splash screen, then starts sign-in. The constructor loads the XAML, hides image1 and, on
 * Android for an anonymous user, copies the total announcement count into the old-count setting.
 * Each time the page appears it starts the animation on image1 and ac and, after two seconds,
 * signs in with the stored user's GSM and password. Every step swallows its exceptions.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalnoNor.Helpers;
using GalnoNor.NewControls;

namespace GalnoNor.Views.Pages
{
	using Methods = GalnoNor.NewControls.Methods;
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SplashPage : ContentPage
	{
		public SplashPage ()
		{
            try
            {
                InitializeComponent();
                image1.IsVisible = false;
                setZeroOldTotalAnnouncementCountForAnonim();
            }
            catch (Exception x)
            {
            }
		}

        void setZeroOldTotalAnnouncementCountForAnonim()
        {
            try
            {
                lock (this)
                {
                    if (Device.OS == TargetPlatform.Android)
                    {
                        // The stored level is cast straight to MemberLevel, so only the Anonymous
                        // value triggers the copy.
                        MemberLevel memberLevel = (MemberLevel)Settings.UserLevel;
                        if (memberLevel == MemberLevel.Anonymous)
                        {
                            Settings.OldTotalAnnouncementCountForAnonim = Settings.TotalAnnouncementCountForAnonim;
                        }
                    }
                }
            }
            catch (Exception x)
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                Methods.splashAnime(image1, ac);
                // goMainPage is async void and is not awaited, so OnAppearing returns at once
                // while the delay runs.
                goMainPage();
            }
            catch (Exception x)
            {
            }
        }

        async void goMainPage()
        {
            try
            {
                await System.Threading.Tasks.Task.Delay(2000);
                // The result of SignInAsync is not awaited, so this catch only covers exceptions
                // thrown before that call returns.
                Login.SignInAsync(App.vt.getUser().GSM, App.vt.getUser().Password);
            }
            catch (Exception x)
            {
            }
        }

    }
}
