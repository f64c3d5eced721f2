using GalnoNor.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    /// <summary>
    /// The company's About text and picture and its social links; the links open in the browser.
    /// A guest's or the owner's sign-in stored the company's; a member's stored the member's own,
    /// so a member asks the server for the company's (13).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAbout : ContentPage
    {
        public CustomerAbout()
        {
            InitializeComponent();
            showAsync();
        }

        private async void showAsync()
        {
            try
            {
                About about = App.vt.getAbout();
                SocialNetwork socialNetwork = App.vt.getSocialNetwork();
                if (App.vt.getUser().Level > 0)
                {
                    // The company's records, asked for as MemberDetail asks for a member's.
                    Member company = new Member { _Id = 13 };
                    about = NewControls.Methods.getItemResponse<About>(await App.Postman().sendPackage(MemberDetail.memberWhoAmI(company)));
                    socialNetwork = NewControls.Methods.getItemResponse<SocialNetwork>(await App.Postman().sendPackage(MemberDetail.memberSocialNetworks(company)));
                }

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
