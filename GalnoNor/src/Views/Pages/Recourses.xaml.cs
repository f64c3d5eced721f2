/*
 * Shows a list of pending recourse entries, each with name, email, GSM and a pair of confirm and
 * reject images, and lets the user accept or discard each one. The constructor builds the row
 * template, then hands the list view a postman, a first-page request and that template before
 * starting the first load. Confirming sends an add-member request, and only if that reports
 * affected rows does it delete the recourse. Rejecting deletes the recourse directly. All three
 * request builders bind the current user's session key and the same _Owner value of 13.
 */
using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls.Labels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;

namespace GalnoNor.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Recourses : ContentPage
	{
		public Recourses()
		{
			InitializeComponent();

			try
			{
				// Passes this page's type so the hidden-menu badge for this entry can be updated.
				Methods.General.setHiddenMenuBadge(typeof(Recourses));
				var recourseRequest = this.getRecourses();
				var itemTemplate = new DataTemplate(() =>
				{
					var activityIndicator = new BaseActivityIndicator();
					var confirmImage = new Image() { Source = "confirmicon.png" } ;
					confirmImage.Margin = 5;
					var rejectImage = new Image() { Source = "rejectedicon.png" };
					rejectImage.Margin = 5;
					// One recognizer is shared by both images, so the handler tells confirm from
					// reject by comparing the sender with each image.
					var confirmOrRejectTapGestureRecognizer = new TapGestureRecognizer();
					// The parameter binds to "." which is the row's own binding context, so each
					// tap carries the Recourse shown in that row.
					confirmOrRejectTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
					confirmOrRejectTapGestureRecognizer.Tapped += async (s,e) =>
					{
						var IsAddMember = false;
						// Hiding both images while the indicator runs stops further taps from
						// being visible targets until the requests finish.
						confirmImage.Opacity = 0;
						rejectImage.Opacity = 0;
						activityIndicator.IsRunning = true;

						// The Recourse is read back through the sender's first gesture recognizer,
						// which is the shared one added below.
						var recourse = ((s as Image).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Recourse;

						if (confirmImage.Equals(s))
						{
							// A member counts as added only when the response and its container
							// are present and AffectedRows is above zero.
							var responseFromAddMember = await App.Postman().sendPackage(this.addMember(recourse));
							if (NewControls.Methods.IsNotResponseNullOrContainerNull(responseFromAddMember) &&
								responseFromAddMember.AffectedRows > 0)
							{
								IsAddMember = true;
							}
						}

						// A confirm whose add failed skips the delete, so the recourse stays
						// listed and can be confirmed again.
						if((confirmImage.Equals(s) && IsAddMember) || rejectImage.Equals(s))
						{
							var responseFromDeleteRecourse = await App.Postman().sendPackage(this.deleteRecourse(recourse._Id));
							if (NewControls.Methods.IsNotResponseNullOrContainerNull(responseFromDeleteRecourse) &&
								responseFromDeleteRecourse.AffectedRows > 0)
							{
								listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.IsLoadItems = false;
								// The row is removed locally only after the server reports a
								// deleted row.
								listViewAndActivityIndicator.RemoveItem(recourse);
							}
						}


						activityIndicator.IsRunning = false;
						confirmImage.Opacity = 1;
						rejectImage.Opacity = 1;

						// When the last row is removed, a header label replaces the empty list.
						if (listViewAndActivityIndicator.CountItems() == 0)
						{
							var noContent = new FirstLetterColorfulBoldLabel("İçerik yok");
							noContent.HorizontalOptions = LayoutOptions.CenterAndExpand;
							listViewAndActivityIndicator.ListViewHeader(noContent);
						}
					};
					confirmImage.GestureRecognizers.Add(confirmOrRejectTapGestureRecognizer);
					rejectImage.GestureRecognizers.Add(confirmOrRejectTapGestureRecognizer);

					var grid = new Grid();
					// One 50-unit row holds confirm, a fixed 30-wide slot for the indicator, and
					// reject. The two star columns split the remaining width equally.
					grid.RowDefinitions.Add(new RowDefinition() { Height = 50 });
					grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
					grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 30 });
					grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
					grid.Children.Add(confirmImage, 0, 0);
					grid.Children.Add(activityIndicator, 1, 0);
					grid.Children.Add(rejectImage, 2, 0);

					var name = new FirstLetterColorfulBoldLabel("");
					name.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
					name.HorizontalOptions = LayoutOptions.CenterAndExpand;
					// Name, email and GSM bind by property name to the Recourse item, so these
					// strings must match its members exactly, including case.
					name.SetBinding(Label.TextProperty, new Binding("Name"));
					var email = new ValvolioTextLabel();
					email.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
					email.HorizontalOptions = LayoutOptions.CenterAndExpand;
					email.SetBinding(Label.TextProperty, new Binding("email"));
					var gsm = new ValvolioTextLabel();
					gsm.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
					gsm.HorizontalOptions = LayoutOptions.CenterAndExpand;
					gsm.SetBinding(Label.TextProperty, new Binding("GSM"));
					var stack = new StackLayout();
					stack.Spacing = 5;
					stack.Children.Add(name);
					stack.Children.Add(email);
					stack.Children.Add(gsm);
					stack.Children.Add(grid);

					return new ViewCell() { View = stack };
				});

				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.Postman = App.Postman();
				// The request is built once here, so its session key is the one current when the
				// page is constructed.
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ListRequest = recourseRequest;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ItemType = typeof(Recourse);
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ItemTemplate = itemTemplate;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ParentContentPage = this;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.IsSelectableListViewItem = false;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.HasUnevenRows = true;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.firstLoadItems();

				this.listViewAndActivityIndicator.loading.ParentContentPage = this;
				this.listViewAndActivityIndicator.loading.ActivityIndicatorText = Res.PleaseWait;
			}
			catch
			{

			}


		}


		private Request getRecourses()
		{
			var binding = new Dictionary<string, object>();
			// Fetches the first ten recourses ordered by _Id, starting at offset 0.
			binding.Add("_Owner", 13);

			var order = new string[] { "_Id" };

			var dictionary = new Dictionary<string, object>();
			dictionary.Add("SessionKey", App.vt.getUser().SessionKey);
			dictionary.Add("Bindings", binding);
			dictionary.Add("OrderFields", order);
			dictionary.Add("Offset", 0);
			dictionary.Add("Count", 10);


			return new Request(248415497, dictionary);
		}


		/// <summary>
		/// Deletes one recourse, matched by both its _Id and the shared _Owner value.
		/// </summary>
		private Request deleteRecourse(int id)
		{
			var binding = new Dictionary<string, object>();
			binding.Add("_Id", id);
			binding.Add("_Owner", 13);

			var dictionary = new Dictionary<string, object>();
			dictionary.Add("SessionKey", App.vt.getUser().SessionKey);
			dictionary.Add("Bindings", binding);

			return new Request(248414985, dictionary);
		}

		/// <summary>
		/// Creates a member at Member level with Certificated set to "No". Name, GSM, email, gender
		/// and password are copied from the recourse.
		/// </summary>
		private Request addMember(Recourse recourse)
		{
			var binding = new Dictionary<string, object>();
			binding.Add("_Owner", 13);
			binding.Add("GSM", recourse.GSM);
			binding.Add("email", recourse.email);
			binding.Add("Level", (int)Helpers.MemberLevel.Member);
			binding.Add("Certificated", "No");
			binding.Add("Gender", recourse.Gender);
			binding.Add("Name", recourse.Name);
			binding.Add("Password", recourse.Password);

			var dictionary = new Dictionary<string, object>();
			dictionary.Add("SessionKey", App.vt.getUser().SessionKey);
			dictionary.Add("Bindings", binding);

			return new Request(248414470, dictionary);
		}
	}
}
