using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    /// <summary>
    /// Shows the text of the programme licence agreement; opened from the Register page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramLicenseAgreementForIOS : ContentPage
    {
        public ProgramLicenseAgreementForIOS()
        {
            InitializeComponent();
        }
    }
}
