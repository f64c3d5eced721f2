/*
 * A master-detail page whose constructor takes a content page as Master and a navigation page as
 * Detail, assigning both.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Pages
{
    public class ValvolioMasterDetailPage : MasterDetailPage
    {
        public ValvolioMasterDetailPage(ContentPage Master,
                                    NavigationPage Detail)
        {
            this.Master = Master;
            this.Detail = Detail;
        }
    }
}
