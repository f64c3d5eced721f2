/*
 * Book-weight label whose text color tracks the CategoryPagePanelDateTimeTextColor resource,
 * following it if the resource is replaced.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Labels
{
    public class CategoryPagePanelDateTimeLabel : BaseDiavloNormalLabel
    {
        public CategoryPagePanelDateTimeLabel()
        {
            this.SetDynamicResource(TextColorProperty, "CategoryPagePanelDateTimeTextColor");
        }
    }
}
