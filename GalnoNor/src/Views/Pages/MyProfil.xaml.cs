using System;
using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.Models;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls.Labels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    /// <summary>
    /// The signed-in person's profile as sign-in (or the last profile edit) stored it: picture,
    /// name, phone, e-mail, who-am-I text and the social links, which open in the browser. Its
    /// buttons open ProfilEdit and ChangePassword modally.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfil : ContentPage
    {
        public MyProfil()
        {
            InitializeComponent();
            try
            {
                User user = App.vt.getUser();
                About about = App.vt.getAbout();
                SocialNetwork socialNetwork = App.vt.getSocialNetwork();

                label1.NewText = user.Name;
                addRow(stack1, Res.PhoneNumber, user.GSM, false);
                addRow(stack1, Res.Email, user.email, false);

                if (about != null)
                {
                    addRow(stack1, Res.WhoAmI, about.Info, false);
                    setImage(image1, about.Image);
                }

                if (socialNetwork != null)
                {
                    addSocialNetworkRows(stack1, socialNetwork);
                }
            }
            catch { }
        }

        /// <summary>
        /// The five social links and the web page; CustomerAbout shows them the same way.
        /// </summary>
        internal static void addSocialNetworkRows(StackLayout stack, SocialNetwork socialNetwork)
        {
            addRow(stack, Res.SocialNetWork1, socialNetwork.SocialNetwork_1, true);
            addRow(stack, Res.SocialNetWork2, socialNetwork.SocialNetwork_2, true);
            addRow(stack, Res.SocialNetWork3, socialNetwork.SocialNetwork_3, true);
            addRow(stack, Res.SocialNetWork4, socialNetwork.SocialNetwork_4, true);
            addRow(stack, Res.SocialNetWork5, socialNetwork.SocialNetwork_5, true);
            addRow(stack, Res.WebPage, socialNetwork.WebPage, true);
        }

        /// <summary>
        /// Adds a title and its text; blank texts add nothing. A link opens in the browser when
        /// tapped.
        /// </summary>
        static void addRow(StackLayout stack, string title, string text, bool isLink)
        {
            if (text == null || text.Trim().Length == 0)
                return;

            stack.Children.Add(new FirstLetterColorfulBoldLabel(title));
            ValvolioTextLabel label = new ValvolioTextLabel() { Text = text };
            if (isLink)
            {
                label.GestureRecognizers.Add(Methods.General.getTapGestureRecognizerOpenBrowser(text));
            }
            stack.Children.Add(label);
        }

        /// <summary>
        /// The picture is read from the local copy, or fetched from the server and kept when there
        /// is none yet. The text "null" marks no picture; the image keeps its default.
        /// </summary>
        internal static async void setImage(Image image, string fileMd5Name)
        {
            try
            {
                if (fileMd5Name == null || fileMd5Name.Length == 0 || fileMd5Name.Equals("null"))
                    return;
                if (await FileManager.fileExists("BigImage", fileMd5Name))
                {
                    image.Source = Methods.General.getPathBigImage(fileMd5Name);
                }
                else
                {
                    image.Source = await FileManager.saveFileFromUrl("http://" + Helpers.Settings.ServerAddress + "/app/Images/Thumbnails/" + fileMd5Name, "BigImage");
                }
            }
            catch { }
        }

        private async void button1_Clicked(object sender, EventArgs e)
        {
            try
            {
                // ProfilEdit closes itself and then shows a new MyProfil with the saved values.
                await Navigation.PushModalAsync(new ProfilEdit());
            }
            catch { }
        }

        private async void button2_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushModalAsync(new ChangePassword());
            }
            catch { }
        }
    }
}
