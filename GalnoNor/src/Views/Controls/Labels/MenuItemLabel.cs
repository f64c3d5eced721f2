/*
 * Bold side-menu label whose colour follows a theme resource and whose size is the platform's
 * Medium named font size.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    /// <summary>
    /// Text of a side-menu entry.
    /// </summary>
    public class MenuItemLabel : BaseDiavloBoldLabel
    {
        public MenuItemLabel(string text)
        {
            this.SetDynamicResource(TextColorProperty, "MasterPageMenuItemTextColor");
            this.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            this.Text = text;
        }
    }
}
