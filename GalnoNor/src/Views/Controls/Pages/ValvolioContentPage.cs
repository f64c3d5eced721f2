/*
 * A ContentPage subclass whose constructor adds nothing to the base page.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Pages
{
    public class ValvolioContentPage : ContentPage
    {
        public ValvolioContentPage()
        {

        }
    }
}
