/*
 * Bold label whose text color tracks the CategoryPagePanelTitleTextColor resource, following it if
 * the resource is replaced.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class CategoryPagePanelTitleLabel : BaseDiavloBoldLabel
    {
        public CategoryPagePanelTitleLabel()
        {
            this.SetDynamicResource(TextColorProperty, "CategoryPagePanelTitleTextColor");
        }
    }
}
