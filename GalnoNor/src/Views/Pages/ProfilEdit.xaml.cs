/*
 * Edits the signed-in user's profile. The constructor fills the form from the locally stored user,
 * social network and about records, and loads the profile picture from the local "BigImage" folder
 * or, failing that, from the server. Tapping the picture lets the user pick a photo, which is
 * resized, cached under its MD5-based name and marked for upload. Saving uploads a changed
 * picture, sends all form fields to the server in one request built by updateProfil, and writes
 * the same values to local storage only when the server reports affected rows. The fields
 * changeImage and fileMd5Name carry the picture choice from the tap handler to the save handler.
 */
using GalnoNor.Models;
using GalnoNor.Services;
using GalnoNor.Views.Controls.Labels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalnoNor.Language;
using Plugin.Media.Abstractions;
using GalnoNor.Core;
using PCLStorage;
using System.IO;
using GalnoNor.NewControls;
using FileAccess = PCLStorage.FileAccess;


namespace GalnoNor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilEdit : ContentPage
    {
        /// <summary>
        /// Set by image1_Tapped when the picked photo's name differs from the stored one; the save
        /// handler uploads the cached picture only while this is true.
        /// </summary>
        bool changeImage;
        /// <summary>
        /// Flag passed by reference to BeginTap and EndTap, which bracket the photo-picking work in
        /// image1_Tapped.
        /// </summary>
        bool tap = false;

        /// <summary>
        /// Name of the profile picture file in the "BigImage" folder, also sent to the server and
        /// stored in About.Image; the literal string "null" marks "no picture", matching the check
        /// in the constructor and the value written when an upload fails.
        /// </summary>
        string fileMd5Name = "null";

        public ProfilEdit()
        {
            InitializeComponent();

            // Every step below shares one try block with an empty catch, so an exception at any
            // point, such as a missing user record, skips the remaining setup with no message.
            try
            {
                // Ayarlandı
                this.setPagePadding();

                // Gerekli objeler
                User user = App.vt.getUser();
                SocialNetwork socialNetWork = App.vt.getSocialNetwork();
                About about = App.vt.getAbout();


                //Eventler
                image2.addTapGestureRecognizerReturnBack(Navigation);




                // Ayarlandı
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Res.PleaseWait;


                // Ayarlandı
                newValvolioTitleLabel(user.Name, grid1, 1);
                // Section headings go on rows 3 and 9, under the user's name, which sits on row 1
                // spanning both columns.
                newValvolioTextLabel(Res.PersonalInformation, grid1, 3);
                newValvolioTextLabel(Res.SocialNetworkInformation, grid1, 9);


                // Ayarlandı
                // Almaya gerek yok.
                if (about != null)
                {
                    textBox1.Text = about.Info;

                    // The literal "null" is the marker saved when no picture is set, so it is
                    // excluded along with null and empty values.
                    if (about.Image!=null && about.Image.Length>0 && !about.Image.Equals("null"))
                    {
                        // Task.Run immediately hands the work back to the main thread, so the
                        // constructor returns before the picture loads, and fileMd5Name is only
                        // set once this callback runs.
                        Task.Run(() =>
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {

                                fileMd5Name = about.Image;

                                // Büyük resimler henüz kaydedilmediyse resim server'dan alınıyor.
                                if (await GalnoNor.NewControls.FileManager.fileExists("BigImage", fileMd5Name))
                                {
                                    image1.Source = GalnoNor.Views.Methods.General.getPathBigImage(fileMd5Name);

                                }
                                else
                                {
                                    // On a cache miss the server thumbnail is downloaded and saved
                                    // into "BigImage" under the same name, so the next opening of
                                    // the page takes the local branch above.
                                    image1.Source = await GalnoNor.NewControls.FileManager.saveFileFromUrl("http://" + Helpers.Settings.ServerAddress + "/app/Images/Thumbnails/" + fileMd5Name, "BigImage");
                                }

                            });
                        });
                    }
                    else
                    {
                        image1.Source = "profilicon.png";
                    }
                }
                else
                {
                    image1.Source = "profilicon.png";

                }

                    
                // Ayarlandı
                // Almaya Gerek yok.
                if (socialNetWork != null)
                {
                    // Without a stored record the six social boxes keep whatever the XAML gave
                    // them.
                    textBox3.Text = socialNetWork.SocialNetwork_1;
                    textBox4.Text = socialNetWork.SocialNetwork_2;
                    textBox5.Text = socialNetWork.SocialNetwork_3;
                    textBox6.Text = socialNetWork.SocialNetwork_4;
                    textBox7.Text = socialNetWork.SocialNetwork_5;
                    textBox8.Text = socialNetWork.WebPage;
                }

                // textBox2 holds the e-mail; updateProfil sends it as InfoText under the "I"
                // binding.
                textBox2.Text = user.email;

            }
            catch { }

        }


        // Ayarlandı
        void newValvolioTitleLabel(string text, Grid grid, byte rowNumber)
        {
            try
            {
                // Medium-size heading placed in column 0 of the given row, centred and spanning
                // two columns.
                FirstLetterColorfulBoldLabel label = new FirstLetterColorfulBoldLabel(text)
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                grid.Children.Add(label, 0, rowNumber);
                Grid.SetColumnSpan(label, 2);
            }
            catch { }
        }


        // Ayarlandı
        void newValvolioTextLabel(string text, Grid grid, byte rowNumber)
        {
            try
            {
                // Same label style as the title but top-aligned, in column 0 only, with no column
                // span.
                FirstLetterColorfulBoldLabel label = new FirstLetterColorfulBoldLabel(text)
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    VerticalOptions = LayoutOptions.Start
                };
                grid.Children.Add(label, 0, rowNumber);
            }
            catch { }
        }



        // Ayarlandı
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A true result from either check ends the handler before IsBusy is set, so nothing is
            // uploaded or sent.
            if (GalnoNor.NewControls.Methods.CheckInternet(this))
            {
                return;
            }
            if (GalnoNor.NewControls.Methods.CheckEmailAddress(this, textBox2))
            {
                return;
            }

            IsBusy = true;

            try
            {
                // success starts true so that, when the picture was not changed, the outcome
                // depends only on the server's affected-row count.
                bool success = true,affectedRows = false;
                
                if (changeImage)
                {
                    success = false;
                    // If the cached file is missing, success stays false and the profile request
                    // is still sent, which leads to the second branch below when the server saves.
                    if (await GalnoNor.NewControls.FileManager.fileExists("BigImage", fileMd5Name))
                    {
                        IFile file = await GalnoNor.NewControls.FileManager.getFileFromFolder("BigImage", fileMd5Name);
                        System.IO.Stream stream = await file.OpenAsync(FileAccess.Read);
                        success = await GalnoNor.NewControls.FileManager.uploadImage("BigImage", fileMd5Name, "http://" + Helpers.Settings.ServerAddress + "/app/Mobile/__upload.php", "Thumb", stream);
                    }
                }

                GalnoNor.NewControls.Response response = await App.Postman().sendPackage(updateProfil());

                // Only a response that passes the null check and reports more than zero affected
                // rows counts as saved on the server.
                if (GalnoNor.NewControls.Methods.IsNotResponseNullOrContainerNull(response) && response.AffectedRows>0)
                {
                    affectedRows = true;
                }

                // Three outcomes: both steps succeeded; the server saved but the picture did not
                // upload; or the server saved nothing, in which case the local records are left as
                // they were.
                if(success && affectedRows)
                {
                    // User
                    User user = App.vt.getUser();
                    user.email = textBox2.Text.Trim();
                    App.vt.addUser(user);

                    //Sosyal Ağ
                    {
                        SocialNetwork socialNetwork = App.vt.getSocialNetwork();
                        // Creates the record when none was stored, so a first save still persists
                        // the social links.
                        if (socialNetwork==null)
                        {
                            socialNetwork = new SocialNetwork();
                        }
                        socialNetwork.SocialNetwork_1 = (textBox3.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_2 = (textBox4.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_3 = (textBox5.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_4 = (textBox6.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_5 = (textBox7.Text ?? "").Trim();
                        socialNetwork.WebPage = (textBox8.Text ?? "").Trim();
                        App.vt.addSocialNetwork(socialNetwork);
                    }

                    // About
                    {
                        About about = App.vt.getAbout();
                        if (about == null)
                        {
                            about = new About();
                        }
                        about.Info = (textBox1.Text ?? "").Trim();
                        // Persists the new picture name, so the next opening of this page and the
                        // comparison in image1_Tapped both see it.
                        about.Image = fileMd5Name;
                        App.vt.addAbout(about);
                    }

                    // Tebrik
                    GalnoNor.NewControls.Methods.popUpAlertInformation(this, Res.ProfileUpdated);

                    // Sayfanın kapat
                    await Navigation.PopModalAsync();
                }
                else if (!success && affectedRows)
                {
                    User user = App.vt.getUser();
                    user.email = (textBox2.Text ?? "").Trim();
                    App.vt.addUser(user);

                    //Sosyal Ağ
                    {
                        SocialNetwork socialNetwork = App.vt.getSocialNetwork();
                        if (socialNetwork == null)
                        {
                            socialNetwork = new SocialNetwork();
                        }
                        socialNetwork.SocialNetwork_1 = (textBox3.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_2 = (textBox4.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_3 = (textBox5.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_4 = (textBox6.Text ?? "").Trim();
                        socialNetwork.SocialNetwork_5 = (textBox7.Text ?? "").Trim();
                        socialNetwork.WebPage = (textBox8.Text ?? "").Trim();
                        App.vt.addSocialNetwork(socialNetwork);
                    }

                    // About
                    {
                        About about = App.vt.getAbout();
                        if (about == null)
                        {
                            about = new About();
                        }
                        // The picture never reached the server, so the local About record falls
                        // back to the "null" marker and the placeholder icon shows on the next
                        // opening.
                        about.Image = "null";
                        about.Info = (textBox1.Text ?? "").Trim();
                        App.vt.addAbout(about);
                    }
                    // Tebrik
                    GalnoNor.NewControls.Methods.popUpAlertInformation(this, Res.ImageCouldNotBeAdded);

                    // Sayfanın kapat
                    await Navigation.PopModalAsync();
                }
                else
                {
                    GalnoNor.NewControls.Methods.popUpAlertInformation(this, Res.ProfileNotUpdated);
                }
            }
            catch { }

            //Profil Sayfasını Aç
            App.valvolioMDPage.Detail = new Controls.Pages.ValvolioNavigationPage(new MyProfil());

            // Before this, the detail page is replaced with a new MyProfil on every path,
            // including failures, the early alert and the modal pop; the busy flag is then
            // cleared.
            IsBusy = false;
        }



        /// <summary>
        /// Builds the save request from trimmed textbox values, with null read as empty. Three
        /// anonymous objects keyed "I", "About" and "Social" go under "Bindings", next to the
        /// user's SessionKey. If anything throws, for example because no user is stored, the empty
        /// catch leaves request null, and null is returned.
        /// </summary>
        GalnoNor.NewControls.Request updateProfil()
        {
            GalnoNor.NewControls.Request request = null;

            try
            {
                // Bilgiler
                var bindingI = new
                {
                    InfoText = (textBox2.Text ?? "").Trim()
                };


                // Hakkında
                var bindingAbout = new
                {
                    AboutText = (textBox1.Text ?? "").Trim(),
                    Image = fileMd5Name
                };

                // Sosyal Ağ
                var bindingSocial = new
                {
                    Social1 = (textBox3.Text ?? "").Trim(),
                    Social2 = (textBox4.Text ?? "").Trim(),
                    Social3 = (textBox5.Text ?? "").Trim(),
                    Social4 = (textBox6.Text ?? "").Trim(),
                    Social5 = (textBox7.Text ?? "").Trim(),
                    WebPage = (textBox8.Text ?? "").Trim()
                };

                // Bindings
                Dictionary<string, object> bindings = new Dictionary<string, object>();
                bindings.Add("I", bindingI);
                bindings.Add("About", bindingAbout);
                bindings.Add("Social", bindingSocial);

                Dictionary<string, object> containers = new Dictionary<string, object>();
                containers.Add("SessionKey", App.vt.getUser().SessionKey);
                containers.Add("Bindings", bindings);

                request = new GalnoNor.NewControls.Request(248430620, containers);

            }
            catch { }

            return request;
        }

        /// <summary>
        /// Picks a photo, names it by its MD5 plus ".jpg", resizes it to 300 by 300 through the
        /// platform IImageResizer, shows the preview, and caches the resized bytes in "BigImage"
        /// unless a file of that name already exists.
        /// </summary>
        private async void image1_Tapped(object sender, EventArgs e)
        {
            // When BeginTap returns true the handler ends at once; otherwise EndTap at the bottom
            // runs even after an exception, because the empty catch falls through to it.
            if (GalnoNor.NewControls.Methods.BeginTap(ref tap))
            {
                return;
            }

            try
            {
                MediaFile mf = await GalnoNor.NewControls.Methods.pickPhoto();

                if (mf != null)
                {
                    // The name is derived from the picked file, not from the resized bytes, so
                    // picking the same photo again gives the same name and reuses the existing
                    // cache file.
                    string md5Name = await GalnoNor.NewControls.FileManager.getMd5Name(mf);
                    string newfileMd5Name = md5Name + ".jpg";
                    byte[] resizeFile = DependencyService.Get<IImageResizer>().ResizeImage(await GalnoNor.NewControls.FileManager.getByteArrayOfFile(mf), 300, 300);
                    image1.Source = GalnoNor.NewControls.FileManager.getImageSourceFromByteArray(resizeFile);

                    if (!await GalnoNor.NewControls.FileManager.fileExists("BigImage", newfileMd5Name))
                    {
                        await GalnoNor.NewControls.FileManager.saveStreamToFile(GalnoNor.NewControls.FileManager.getStreamFromByteArray(resizeFile), "BigImage", newfileMd5Name);
                    }

                    About about = App.vt.getAbout();
                    if (about != null)
                    {
                        // Example: if the stored About.Image is "abc.jpg" and the picked photo
                        // hashes to "abc", changeImage becomes false and fileMd5Name keeps its
                        // loaded value, so saving uploads nothing.
                        if (newfileMd5Name.Equals(about.Image))
                        {
                            changeImage = false;
                        }
                        else
                        {
                            changeImage = true;
                            fileMd5Name = newfileMd5Name;
                        }
                    }
                    else
                    {
                        // With no stored About record, every picked photo counts as a change and
                        // its name is adopted.
                        changeImage = true;
                        fileMd5Name = newfileMd5Name;
                    }
                }
            }
            catch { }
            GalnoNor.NewControls.Methods.EndTap(ref tap);
        }

       
    }
}
