using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace GalnoNor.Views.Controls.Images
{
    /// <summary>
    /// Round profile picture: it fills its box and is clipped to the ellipse inside it each time
    /// its size changes.
    /// </summary>
    public class ValvolioRadiusAndBorderImage : Image
    {
        public ValvolioRadiusAndBorderImage()
        {
            Aspect = Aspect.AspectFill;
            SizeChanged += (s, e) =>
            {
                try
                {
                    Clip = new EllipseGeometry(new Point(Width / 2, Height / 2), Width / 2, Height / 2);
                }
                catch { }
            };
        }
    }
}
