/*
 * A CarouselPage subclass whose constructor adds nothing to the base page.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Controls.Pages
{
    public class ValvolioCarouselPage : CarouselPage
    {
        public ValvolioCarouselPage()
        {

        }
    }
}
