using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls.Labels;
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
                    // The text "null" marks an About without a picture; the app icon stays.
                    if (about.Image != null && about.Image.Length > 0 && !about.Image.Equals("null"))
                    {
                        setImage(about.Image);
                    }
                }

                if (socialNetwork != null)
                {
                    addLink(Res.SocialNetWork1, socialNetwork.SocialNetwork_1);
                    addLink(Res.SocialNetWork2, socialNetwork.SocialNetwork_2);
                    addLink(Res.SocialNetWork3, socialNetwork.SocialNetwork_3);
                    addLink(Res.SocialNetWork4, socialNetwork.SocialNetwork_4);
                    addLink(Res.SocialNetWork5, socialNetwork.SocialNetwork_5);
                    addLink(Res.WebPage, socialNetwork.WebPage);
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds a title and the address, which opens in the browser when tapped; a blank address
        /// adds nothing.
        /// </summary>
        void addLink(string title, string url)
        {
            if (url == null || url.Trim().Length == 0)
                return;

            stack1.Children.Add(new FirstLetterColorfulBoldLabel(title));
            ValvolioTextLabel label = new ValvolioTextLabel() { Text = url };
            label.GestureRecognizers.Add(Methods.General.getTapGestureRecoginerOpenBrowser(url));
            stack1.Children.Add(label);
        }

        /// <summary>
        /// The picture is read from the local copy, or fetched from the server and kept when there
        /// is none yet.
        /// </summary>
        async void setImage(string fileMd5Name)
        {
            try
            {
                if (await FileManager.fileExists("BigImage", fileMd5Name))
                {
                    image1.Source = Methods.General.getPahtBigImage(fileMd5Name);
                }
                else
                {
                    image1.Source = await FileManager.saveFileFromUrl("http://" + Helpers.Settings.ServerAddress + "/app/Images/Thumbnails/" + fileMd5Name, "BigImage");
                }
            }
            catch { }
        }
    }
}
