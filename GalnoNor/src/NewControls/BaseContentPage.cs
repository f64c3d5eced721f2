/*
 * ContentPage subclass whose constructor only calls the base; it adds nothing.
 */
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    public class BaseContentPage : ContentPage
    {
        public BaseContentPage() : base()
        {
        }
    }
}
