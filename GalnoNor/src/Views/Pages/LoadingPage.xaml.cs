using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    /// <summary>
    /// Full-screen "please wait" page, shown modally while the user is signed out.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            InitializeComponent();
        }
    }
}
