using Xamarin.Forms;
using GalnoNor.Views.Controls.Pages;

namespace GalnoNor.Views.Controls.Images
{
    /// <summary>
    /// Picture that is pinched to zoom between 1x and 4x and, while zoomed, panned no further than
    /// its enlarged edges.
    /// </summary>
    public class ZoomableImage : Image
    {
        const double maxScale = 4;
        double startX, startY;

        public ZoomableImage()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += pinch_PinchUpdated;
            GestureRecognizers.Add(pinch);

            var pan = new PanGestureRecognizer();
            pan.PanUpdated += pan_PanUpdated;
            GestureRecognizers.Add(pan);
        }

        private void pinch_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Running)
            {
                // e.Scale is the change since the previous update.
                Scale = (Scale * e.Scale).Clamp(1, maxScale);
                keepInside();
            }
        }

        private void pan_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    startX = TranslationX;
                    startY = TranslationY;
                    break;
                case GestureStatus.Running:
                    TranslationX = startX + e.TotalX;
                    TranslationY = startY + e.TotalY;
                    keepInside();
                    break;
            }
        }

        /// <summary>
        /// The picture may move only as far as its enlarged part reaches past its own bounds, so at
        /// 1x it stays in place.
        /// </summary>
        private void keepInside()
        {
            double maxX = Width * (Scale - 1) / 2;
            double maxY = Height * (Scale - 1) / 2;
            TranslationX = TranslationX.Clamp(-maxX, maxX);
            TranslationY = TranslationY.Clamp(-maxY, maxY);
        }
    }
}
