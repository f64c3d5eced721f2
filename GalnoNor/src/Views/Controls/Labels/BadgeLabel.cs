/*
 * Shows a count as a bold, medium-sized label in parentheses, colored by the
 * MasterPageMenuItemTextColor resource, and hides itself when the count is zero.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class BadgeLabel : BaseDiavloBoldLabel
    {
        public BadgeLabel(int badgeNumber)
        {
            Margin = new Thickness(5, 0, 0, 0);
            this.SetDynamicResource(Label.TextColorProperty, "MasterPageMenuItemTextColor");
            this.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            this.VerticalOptions = LayoutOptions.CenterAndExpand;
            BadgeNumber= badgeNumber;
            // For 3 this gives "(3)"; Text is assigned only here, so later BadgeNumber or
            // BadgeText changes don't reach the display.
            BadgeText = $"({badgeNumber})";
            this.Text = BadgeText;
            if (BadgeNumber == 0)
            {
                this.IsVisible = false;
            }
        }

        public int BadgeNumber { get; set; }
        public string BadgeText { get; set; }
        public bool BadgeIsVisible {
            get { return IsVisible; }
            set { IsVisible = value; }
        }
    }
}
