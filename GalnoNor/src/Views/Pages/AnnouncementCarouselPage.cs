/*
 * Shows the list view's announcements as swipeable carousel pages, opening on the item passed in.
 * The constructor starts an unawaited setup that, on the main thread, shares the list's items,
 * sets the page template and subscribes to page changes. Each page change retitles the page, stops
 * or re-renders the previously shown child, starts video on the new one, and reports the item to
 * the list view as appearing.
 */
using GalnoNor.Core;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls.Pages;
using GalnoNor.Views.Helper;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace GalnoNor.Views.Pages
{
	public class AnnouncementCarouselPage : ValvolioCarouselPage
	{
		BaseListView listview;
		Announcement currentAnnouncement;

		int currentIndex = 0;
		/// <summary>
		/// Index of the page shown before the latest swipe, so that page's video can be paused when
		/// it is left.
		/// </summary>
		int beforeIndex = 0;

		public AnnouncementCarouselPage(Announcement item,BaseListView listview)
		{
			this.listview = listview;
			currentAnnouncement = item;
			Title = currentAnnouncement.Title;
			SelectedItem = item;
			set();
		}

		async void set()
		{
			await Task.Run(() =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					ItemsSource = listview.ItemsSource;
					ItemTemplate = new AnouncementCarousePageDataTemplateSelector();
					CurrentPageChanged += AnnouncementCarouselPage_CurrentPageChanged;
					// Both indexes start at the opening item, so the first swipe handles that page
					// as the previous one.
					currentIndex = beforeIndex = (listview.ItemsSource as ObservableCollection<Announcement>).IndexOf(currentAnnouncement);
				});
			}
			);
		}
		void AnnouncementCarouselPage_CurrentPageChanged(object sender, EventArgs e)
		{
			try
			{
				currentAnnouncement = (Announcement)SelectedItem;
				Title = currentAnnouncement.Title;
				videoSettings();
				listviewSimpleListViewItemAppearing();
			}
			catch { }
		}
		async void listviewSimpleListViewItemAppearing()
		{
			listview.BaseListView_ItemAppearing(listview, new ItemVisibilityEventArgs(currentAnnouncement));
		}
		async void videoSettings()
		{

			Device.BeginInvokeOnMainThread(() =>
			{
				currentIndex = (ItemsSource as ObservableCollection<Announcement>).IndexOf(currentAnnouncement);
				try
				{
					(Children[beforeIndex] as AnnouncementDetailVideo)?.videoPause();
					(Children[beforeIndex] as AnnouncementDetailVideoHTML)?.Render();
					(CurrentPage as AnnouncementDetailVideo)?.videoStart();
				}
				catch { }
				// Updated only after the old child is handled, so it stays one page behind until
				// this point.
				beforeIndex = currentIndex;
			});
		}
	}
}
