/*
 * Displays a single Announcement as a Xamarin.Forms page, binding the page to it and opening a
 * modal ZoomPage for it when the tap handler runs.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalnoNor.Core; 

namespace GalnoNor.Views.Pages
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class AnnouncementDetail : ContentPage
   {
      Announcement an;
      public AnnouncementDetail ()
	   {
         InitializeComponent ();
      }
      /// <summary>
      /// An exception here, such as from a null announcement at Title, is swallowed, leaving the
      /// page untitled and unbound.
      /// </summary>
      public AnnouncementDetail(Announcement announcement)
      {
         InitializeComponent();
         try
         {
            Title = announcement.Title;
            an = announcement;
            BindingContext = announcement;
         }
         catch { }
      }
      private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
      {
         try
         {
            // Reads BindingContext rather than the stored field, so the zoom shows whatever is
            // bound when tapped.
            Navigation.PushModalAsync(new ZoomPage((Announcement)BindingContext)); 
         }
         catch { }
      }
      #region BindableProferty
      /// <summary>
      /// The default Announcement is created once in this static initializer, so every page without
      /// a set value shares that instance.
      /// </summary>
      public static readonly BindableProperty CurrentAnnouncementProperty = BindableProperty.Create("CurrentAnnouncement", typeof(Announcement), typeof(AnnouncementDetail), new Announcement());
      public Announcement CurrentAnnouncement
      {
         get { return (Announcement)GetValue(CurrentAnnouncementProperty); }
         set { SetValue(CurrentAnnouncementProperty, value); }
      }
      #endregion
    }
}
