/*
 * A horizontal separator: a box that fills the row's width, stands one unit high and takes its
 * color from the SeparatorColor resource.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Shapes
{
    public class ValvolioLine : BoxView
    {
        public ValvolioLine()
        {
            SetDynamicResource(BackgroundColorProperty, "SeparatorColor");
            HorizontalOptions = LayoutOptions.FillAndExpand;
            HeightRequest = 1;
        }
    }
}
