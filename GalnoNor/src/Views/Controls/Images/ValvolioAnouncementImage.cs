using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Images
{
    /// <summary>
    /// Announcement picture shown across the page: it takes the page width less
    /// TotalDistanceMargin and the height that keeps the picture's aspect ratio.
    /// </summary>
    public class ValvolioAnouncementImage : Image
    {
        /// <summary>
        /// Total horizontal margin and padding between the picture and the screen edges.
        /// </summary>
        public double TotalDistanceMargin { get; set; }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            SizeRequest size = base.OnMeasure(widthConstraint, heightConstraint);
            try
            {
                // Before the page is laid out its width is not known, and the picture keeps the
                // size it asked for.
                double width = Application.Current.MainPage.Width - TotalDistanceMargin;
                if (width > 0 && size.Request.Width > 0)
                {
                    size = new SizeRequest(new Size(width, size.Request.Height * width / size.Request.Width));
                }
            }
            catch { }
            return size;
        }
    }
}
