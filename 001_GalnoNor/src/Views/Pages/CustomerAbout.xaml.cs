using GalnoNor.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    /// <summary>
    /// The company's About text and picture and its social links as sign-in stored them; the
    /// links open in the browser.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAbout : ContentPage
    {
        public CustomerAbout()
        {
            InitializeComponent();
            try
            {
                About about = App.vt.getAbout();
                SocialNetwork socialNetwork = App.vt.getSocialNetwork();

                if (about != null)
                {
                    label1.Text = about.Info;
                    MyProfil.setImage(image1, about.Image);
                }

                if (socialNetwork != null)
                {
                    MyProfil.addSocialNetworkRows(stack1, socialNetwork);
                }
            }
            catch { }
        }
    }
}
