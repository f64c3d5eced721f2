/*
 * Builds a round badge from two children stacked in an AbsoluteLayout: a BoxView whose corner
 * radius is half the size, and a centred bold label. Colours come from dynamic resources, so a
 * theme change updates the badge.
 */
using Xamarin.Forms;
using GalnoNor.Views.Controls.Labels;

namespace GalnoNor.Views.Controls.AbsoluteLayouts
{
    /// <summary>
    /// Round counter bubble of the given diameter, with its text centred on it.
    /// </summary>
    public class Badge : AbsoluteLayout
    {
        private BoxView circle;
        private BaseDiavloBoldLabel label;

        public string Text { get { return label.Text; } set { label.Text = value; } }

        public Badge(double size, double fontSize)
        {
            WidthRequest = size;
            HeightRequest = size;
            VerticalOptions = LayoutOptions.Center;

            circle = new BoxView() { CornerRadius = size / 2 };
            circle.SetDynamicResource(BoxView.ColorProperty, "MasterPageMenuItemBadgeBackgroundColor");

            label = new BaseDiavloBoldLabel()
            {
                FontSize = fontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetDynamicResource(Label.TextColorProperty, "MasterPageMenuItemBadgeTextColor");

            // Both children fill the whole layout proportionally, and the label is added last so
            // it is drawn over the circle.
            Children.Add(circle, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            Children.Add(label, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
        }
    }
}
