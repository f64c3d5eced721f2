/*
 * Shows an Announcement full-screen on black: it is bound as the page's data, padding is applied,
 * and tapping image2 goes back.
 */
using GalnoNor.Core;
using GalnoNor.NewControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    using Methods = GalnoNor.NewControls.Methods;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZoomPage : ContentPage
    {
        public ZoomPage(Announcement an)
        {
            InitializeComponent();
            // InitializeComponent sits outside the try, so XAML load errors reach the caller while
            // later setup errors are ignored.
            try
            {
                Methods.setPagePadding(this);
                this.BindingContext = an;
                this.BackgroundColor = Color.Black;
                Methods.addTapGestureRecognizerReturnBack(image2, Navigation);
            }
            catch { }
        }
    }
}
