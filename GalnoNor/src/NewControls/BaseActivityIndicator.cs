/*
 * Activity indicator whose color tracks the dynamic "TextColor" resource, so theme changes recolor
 * it; RowHeight starts at 20.
 */
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    public class BaseActivityIndicator : ActivityIndicator
    {

        public BaseActivityIndicator()
        {
            this.SetDynamicResource(ActivityIndicator.ColorProperty, "TextColor");
            this.RowHeight = 20;
        }

        public int RowHeight { get; set; }
    }
}
