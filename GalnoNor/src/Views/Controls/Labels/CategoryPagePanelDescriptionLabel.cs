/*
 * Book-weight label whose text color tracks the CategoryPagePanelDescriptionTextColor resource,
 * following it if the resource is replaced.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class CategoryPagePanelDescriptionLabel : BaseDiavloNormalLabel
    {
        public CategoryPagePanelDescriptionLabel()
        {
            this.SetDynamicResource(TextColorProperty, "CategoryPagePanelDescriptionTextColor");
        }
    }
}
