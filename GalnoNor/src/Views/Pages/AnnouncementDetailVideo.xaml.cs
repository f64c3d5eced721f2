using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalnoNor.Core;

namespace GalnoNor.Views.Pages
{
    /// <summary>
    /// Announcement whose video is on the company's own media server: the video player, then
    /// category, date, title and text. In the carousel the page is bound to its item and started
    /// and paused as it is swiped to and from.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementDetailVideo : ContentPage
    {
        public AnnouncementDetailVideo()
        {
            InitializeComponent();
        }

        public AnnouncementDetailVideo(Announcement announcement)
        {
            InitializeComponent();
            // A null announcement throws when Title is read, so the page opens with no title and
            // no binding context.
            try
            {
                Title = announcement.Title;
                BindingContext = announcement;
                // Opened on its own, the page plays its video at once.
                videoView1.AutoPlay = true;
            }
            catch { }
        }

        public void videoPause()
        {
            try
            {
                videoView1.Pause();
            }
            catch { }
        }

        public void videoStart()
        {
            try
            {
                videoView1.Start();
            }
            catch { }
        }

        #region BindableProferty
        public static readonly BindableProperty CurrentAnnouncementProperty = BindableProperty.Create("CurrentAnnouncement", typeof(Announcement), typeof(AnnouncementDetailVideo), new Announcement());
        public Announcement CurrentAnnouncement
        {
            get { return (Announcement)GetValue(CurrentAnnouncementProperty); }
            set { SetValue(CurrentAnnouncementProperty, value); }
        }
        #endregion
    }
}
