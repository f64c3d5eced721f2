/*
 * A Button whose background and text colors follow the ButtonBackgroundColor and ButtonTextColor
 * dynamic resources.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Buttons
{
    public class ValvolioButton : Button {
        public ValvolioButton()
        {
            SetDynamicResource(BackgroundColorProperty, "ButtonBackgroundColor");
            SetDynamicResource(TextColorProperty, "ButtonTextColor");
        }
    }
}
