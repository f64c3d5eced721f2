/*
 * A Xamarin.Forms page for creating a new announcement or editing an existing one. The constructor
 * fills the category, audience and group pickers, then either loads the given announcement's
 * fields and stored image or starts a blank announcement whose Image is the string "null". The add
 * and rotate image taps write JPEG bytes into the "BigImage" folder under an MD5-based name and
 * set changeImage; the remove tap only clears the image. On save, Button1_Clicked copies the
 * controls into the announcement, uploads the image if it changed, sends the request built by
 * announcementPackage and stores the announcement locally on success. The behavior field, fixed in
 * the constructor, decides timestamps, request code and messages.
 */
using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Services;
using GalnoNor.Views.Methods;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using Xamarin.Forms.Internals;
using Plugin.Media;
using Plugin.Media.Abstractions;
using GalnoNor.Views.Controls.Pickers;
using GalnoNor.Views.Controls.Labels;
using GalnoNor.Views.Controls.Buttons;
using GalnoNor.Views.Controls.Entrys;
using GalnoNor.NewControls.Behaviors;

namespace GalnoNor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementAddAndEdit : ContentPage
    {
        /// <summary>
        /// Set once in the constructor: Update when an announcement was passed in, Add otherwise;
        /// read by Button1_Clicked and announcementPackage.
        /// </summary>
        BehaviorType behavior;
        /// <summary>
        /// The announcement being edited; every save writes the control values into this one object
        /// before sending it.
        /// </summary>
        Announcement announcement;
        /// <summary>
        /// Becomes true only after the add or rotate tap writes a file, and gates the upload in
        /// Button1_Clicked; the remove tap does not change it.
        /// </summary>
        bool changeImage;

        //Tap
        bool tap1, tap2, tap3;

        /// <summary>
        /// A null argument selects add mode; any exception during setup is swallowed, which can
        /// leave the pickers and fields partly filled.
        /// </summary>
        public AnnouncementAddAndEdit(Announcement announcement)
        {
            InitializeComponent();

            try
            {
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Res.PleaseWait;

                picker1.Title = Res.SelectCategory;
                // The items are category objects, not strings, because Button1_Clicked casts
                // SelectedItem back to Core.Category to read its _Id.
                picker1.ItemsSource = App.vt.getAllCategory().ToList();
                picker1.SelectedIndex = 0;
                
                picker2.Title = Res.SeeWhosHere;
                picker2.Items.Add(Res.Everyone);
                picker2.Items.Add(Res.Members);
                picker2.SelectedIndex = 0;
                
                picker3.IsVisible = false;
                label4.IsVisible = false;
                picker3.Title = Res.WhichGroupsYouSee;
                // Index 0 is the "all groups" entry, so each group sits one position after its
                // place in getAllGroup; getIndexGroup and the save logic both depend on this
                // offset.
                picker3.Items.Add(Res.AllGroups);
                picker3.SelectedIndex = 0;
                foreach (var item in App.vt.getAllGroup())
                {
                    picker3.Items.Add(item.Name);
                }

                if (announcement != null)
                {
                    behavior = BehaviorType.Update;
                    this.announcement = announcement;
                    this.Title = Res.AnnouncementEdit;

                    // The literal "null" marks an announcement without an image, alongside a null
                    // or empty name.
                    if (announcement.Image != null && announcement.Image.Length > 0 && !announcement.Image.Equals("null"))
                    {
                        image.Source = ImageSource.FromFile(string.Format("{0}/{1}/{2}", PCLStorage.FileSystem.Current.LocalStorage.Path, "BigImage", announcement.Image));
                    }

                    // Assumes the picker lists categories in the same order getAllCategory returns
                    // them.
                    picker1.SelectedIndex = getIndexCategory(announcement._Category);
                    // Level maps straight to the picker2 index: 0 is everyone, 1 is members.
                    picker2.SelectedIndex = (int)announcement.Level;
                    if (announcement.Level > 0)
                    {
                        picker3.SelectedIndex = getIndexGroup(announcement._Group);
                        picker3.IsVisible = true;
                        label4.IsVisible = true;
                    }

                    textBox1.Text = announcement.Title;
                    textBox2.Text = announcement.Text;
                    textBox2.TextColor = Color.Black;
                }
                else
                {
                    behavior = BehaviorType.Add;
                    this.announcement = new Announcement();
                    this.announcement.Image = "null";
                    this.Title = Res.AnnouncementAdd;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the number of categories before the first one whose _Id matches. With ids 5, 7,
        /// 9 and categoryId 7 the loop counts 5 and stops at 7, giving 1; with no match it returns
        /// the full count, 3.
        /// </summary>
        int getIndexCategory(int categoryId)
        {
            int i = 0;
            try
            {
                foreach (var item in App.vt.getAllCategory())
                {
                    if (item._Id == categoryId)
                    {
                        break;
                    }
                    i++;
                }
            }
            catch
            {

            }
            return i;
        }

        /// <summary>
        /// Returns a picker3 index, which counts the "all groups" entry at 0. With group ids 4 and
        /// 8 and groupId 8, i becomes 1 at id 4 and 2 at the match, selecting the second group. A
        /// groupId of 0 returns 0, and with no match it returns the number of groups.
        /// </summary>
        int getIndexGroup(int groupId)
        {
            int i = 0;
            try
            {
                if (groupId != 0)
                {
                    foreach (var item in App.vt.getAllGroup())
                    {
                        if (item._Id == groupId)
                        {
                            i++;
                            break;
                        }
                        i++;
                    }
                }
            }
            catch
            {

            }
            return i;
        }

        /// <summary>
        /// Maps a picker3 name back to a group id; the first group with that name wins, and no
        /// match returns 0, the same value saved for "all groups".
        /// </summary>
        int getGroupId(string groupName)
        {
            int i = 0;
            try
            {
                foreach (var item in App.vt.getAllGroup())
                {
                    if (item.Name == groupName)
                    {
                        i = item._Id;
                        break;
                    }
                }
            }
            catch
            {

            }
            return i;
        }

        /// <summary>
        /// Picks a photo, shows a resized copy and records its file name on the announcement;
        /// cancelling the picker leaves everything unchanged.
        /// </summary>
        async void addImageTap_Tapped(object sender, EventArgs e)
        {
            if (NewControls.Methods.BeginTap(ref tap1))
            {
                return;
            }
            try
            {
                MediaFile mf = await NewControls.Methods.pickPhoto();
                if (mf != null)
                {
                    // The name is the MD5 of the picked media plus ".jpg", so picking the same
                    // photo again yields the same name and the file is not written twice.
                    string md5Name = await NewControls.FileManager.getMd5Name(mf);
                    string fileMd5Name = md5Name + ".jpg";

                    // The resized bytes, not the original, are what is shown, saved and later
                    // uploaded.
                    byte[] resizeFile = Xamarin.Forms.DependencyService.Get<GalnoNor.Services.IImageResizer>().ResizeImage(await NewControls.FileManager.getByteArrayOfFile(mf), 600f, 600f);

                    image.Source = NewControls.FileManager.getImageSourceFromByteArray(resizeFile);

                    if (!await NewControls.FileManager.fileExists("BigImage", fileMd5Name))
                    {
                        await NewControls.FileManager.saveStreamToFile(NewControls.FileManager.getStreamFromByteArray(resizeFile), "BigImage", fileMd5Name);
                    }

                    announcement.Image = fileMd5Name;
                    changeImage = true;
                }
            }
            catch
            {

            }
            NewControls.Methods.EndTap(ref tap1);
        }

        /// <summary>
        /// Only clears the name and the preview; the saved file stays in "BigImage".
        /// </summary>
        void removeImageTap_Tapped(object sender, EventArgs e)
        {
            if (NewControls.Methods.BeginTap(ref tap2))
            {
                return;
            }
            try
            {
                announcement.Image = "null";
                image.Source = null;
            }
            catch
            {

            }
            NewControls.Methods.EndTap(ref tap2);
        }

        /// <summary>
        /// Rotates the current image file and saves the result as a new file named after the MD5 of
        /// the rotated bytes, so the unrotated file is left untouched. Nothing happens when the
        /// current name has no file, for example when Image is "null".
        /// </summary>
        async void repeatImageTap_Tapped(object sender, EventArgs e)
        {
            if (NewControls.Methods.BeginTap(ref tap3))
            {
                return;
            }
            try
            {
                if (await NewControls.FileManager.fileExists("BigImage", announcement.Image))
                {
                    var file = await NewControls.FileManager.getFileFromFolder("BigImage", announcement.Image);
                    byte[] rotateImage;
                    using (Stream stream = await file.OpenAsync(PCLStorage.FileAccess.Read))
                    {
                        rotateImage = DependencyService.Get<IImageResizer>().RotateImage(await NewControls.FileManager.getByteArrayFromStream(stream));
                    }

                    string md5Name = await NewControls.FileManager.getMd5Name(rotateImage);
                    string fileMd5Name = md5Name + ".jpg";

                    if (!await NewControls.FileManager.fileExists("BigImage", fileMd5Name))
                    {
                        await NewControls.FileManager.saveStreamToFile(NewControls.FileManager.getStreamFromByteArray(rotateImage), "BigImage", fileMd5Name);
                    }

                    announcement.Image = fileMd5Name;

                    image.Source = NewControls.FileManager.getImageSourceFromByteArray(rotateImage);
                    changeImage = true;
                }
            }
            catch
            {

            }
            NewControls.Methods.EndTap(ref tap3);
        }
        
        /// <summary>
        /// Validates and saves the announcement. The whole save runs only when CheckInternet(this)
        /// returns false.
        /// </summary>
        async void Button1_Clicked(object sender, EventArgs e)
        {
            if (!NewControls.Methods.CheckInternet(this))
            {
                // Title, text, category and audience are required; the group picker is not checked
                // because index 0 is a valid choice.
                if (NewControls.Methods.IsEntryEmpty(textBox1) || textBox2.Text.Trim().Length == 0 || picker1.SelectedIndex == -1 || picker2.SelectedIndex == -1)
                {
                    NewControls.Methods.popUpAlertWarning(this, Res.YouMustFillInAllFields);
                }
                else
                {
                    // IsBusy is reset after the catch block, so it returns to false even when a
                    // step throws.
                    this.IsBusy = true;

                    try
                    {
                        // An add gets the server date in all three timestamps; an edit keeps its
                        // creation and publishing times and takes it as the update time.
                        DateTime now = GalnoNor.Views.Methods.General.getServerDate();
                        announcement._Owner = 13;
                        announcement._Category = ((Core.Category)picker1.SelectedItem)._Id;
                        // Index 0 saves group 0 for all groups; any other index is resolved by the
                        // displayed name through getGroupId.
                        announcement._Group = (picker3.SelectedIndex == 0) ? 0 : getGroupId(picker3.SelectedItem.ToString().Trim());
                        // Selected index 0 or 1 becomes Level 0 or 1, the reverse of the mapping
                        // in the constructor.
                        announcement.Level = Convert.ToByte(picker2.SelectedIndex);
                        announcement.Text = textBox2.Text.Trim();
                        announcement.Title = textBox1.Text.Trim();
                        announcement.Visibility = "Visible";
                        if (behavior == BehaviorType.Add)
                        {
                            announcement.PublishingTime = now;
                            announcement.CreationTime = now;
                        }
                        announcement.UpdateTime = now;

                        // The image is uploaded before the announcement request, so the server
                        // receives the file before the record that names it.
                        if (changeImage)
                        {
                            if (await NewControls.FileManager.fileExists("BigImage", this.announcement.Image))
                            {
                                Stream img= await (await NewControls.FileManager.getFileFromFolder("BigImage", this.announcement.Image)).OpenAsync(PCLStorage.FileAccess.Read);
                                await NewControls.FileManager.uploadImage("BigImage", this.announcement.Image, "http://" + Helpers.Settings.ServerAddress + "/app/Mobile/__upload.php", "Image", img);
                            }
                        }

                        bool valid = false;
                        Response r = await App.Postman().sendPackage(announcementPackage());
                        // Success needs a usable response and at least one affected row; only then
                        // is the announcement added to local storage.
                        if (NewControls.Methods.IsNotResponseNullOrContainerNull(r) && r.AffectedRows > 0)
                        {
                            App.vt.addAnnouncement(announcement);
                            valid = true;
                        }

                        if (valid)
                        {
                            switch (behavior)
                            {
                                case BehaviorType.Add:
                                    NewControls.Methods.popUpAlertInformation(this, Res.ContentAdded);

                                    // Only the title and text are cleared after an add. behavior
                                    // stays Add, and the same announcement object with its
                                    // category, group and image is sent again on the next save.
                                    NewControls.Methods.doEntryEmpty(textBox1);
                                    textBox2.Text = "";
                                    break;
                                case BehaviorType.Update:
                                    NewControls.Methods.popUpAlertInformation(this, Res.ContentUpdated);
                                    break;
                            }
                        }
                        else
                        {
                            switch (behavior)
                            {
                                case BehaviorType.Add:
                                    NewControls.Methods.popUpAlertInformation(this, Res.ContentCouldNotBeAdded);
                                break;
                                case BehaviorType.Update:
                                    NewControls.Methods.popUpAlertInformation(this, Res.ContentCouldNotBeUpdated);
                                    break;
                            }
                        }
                    }
                    catch
                    {

                    }

                    this.IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Wraps the session key and the announcement in a request whose code depends on behavior.
        /// The initial Request(0, null) is returned only if behavior matches neither case.
        /// </summary>
        Request announcementPackage()
        {
            Request r = new Request(0,null);
            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add("SessionKey",App.vt.getUser().SessionKey);
            d.Add("Bindings", announcement);
            switch (behavior)
            {
                case BehaviorType.Add:
                    r = new Request(248414466, d);
                    break;
                case BehaviorType.Update:
                    r = new Request(248414722, d);
                    break;
            }
            return r;
        }

        void picker2_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Any level above 0, which here means members, limits visibility to a group, so
                // the group picker is shown only then; hidden, it goes back to "all groups".
                if (picker2.SelectedIndex > 0)
                {
                    label4.IsVisible = true;
                    picker3.IsVisible = true;
                }
                else
                {
                    label4.IsVisible = false;
                    picker3.IsVisible = false;
                    // Resetting to index 0 makes the next save store group 0 for a public
                    // announcement.
                    picker3.SelectedIndex = 0;
                }
            }
            catch
            {

            }
        }
    }
}
