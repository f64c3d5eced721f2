/*
 * Shows a paged list of chats and opens the chosen one. The constructor builds the list request,
 * then firstLoadItems fetches the first page, adds one entry per local group and fills the
 * collection bound to listView1. As the user scrolls, listView1_ItemAppearing calls loadItems to
 * fetch the next page. IsPost and IsNotLastItemArrive are shared by both loaders: one stops
 * overlapping requests, the other stops paging after a short page. Thumbnails for each received
 * chat are fetched in the background when not already stored.
 */
using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls.Images;
using GalnoNor.Views.Controls.Labels;
using GalnoNor.Views.Converter;
using GalnoNor.Views.Methods;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chats : ContentPage
    {
        #region AllMethods
        /// <summary>
        /// ListRequest, Postman and ItemType must be set before firstLoadItems, which reads all
        /// three; if an earlier step throws, the exception is swallowed and no first load happens.
        /// </summary>
        public Chats()
        {
            InitializeComponent();
            try
            {
                General.setHiddenMenuBadge(typeof(Chats));
                this.ListRequest = getChatsRequest();
                this.Postman = App.Postman();
                this.ItemType = typeof(GalnoNor.Core.Chats);
                loadingGridControl1.ParentContentPage = this;
                loadingGridControl1.ActivityIndicatorText = Res.PleaseWait;
                firstLoadItems();
            }
            catch { }
        }
        /// <summary>
        /// Group entries are marked by the image name "groupicon.png", which listView1_ItemSelected
        /// uses to tell them from private chats; they carry MesajId 0 and an empty SendTime.
        /// </summary>
        private void addGroups()
        {
            try {
                foreach (var newgroup in App.vt.getAllGroup())
                {
                    Core.Chats chat = new Core.Chats {_Id=newgroup._Id, Image = "groupicon.png", Name = newgroup.Name, SendTime = "", Status = "Readed", Text = Res.Group, MesajId = 0 };
                    SpecificForProject.insertItem(this.items, chat, typeof(Core.Chats));
                }
            } catch { }
        }
        /// <summary>
        /// The image name decides between a group page and a private chat page, and the platform
        /// decides which page class is used.
        /// </summary>
        private async void listView1_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (listView1.SelectedItem != null)
                {
                    Core.Chats selectChat=e.SelectedItem as Core.Chats;
                    // On Android a private chat is pushed modally; every other case is pushed onto
                    // the navigation stack.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        if (selectChat.Image.Equals("groupicon.png")) { await this.Navigation.PushAsync(new GroupChatPageForAndroid(selectChat._Id, selectChat.Name)); }
                        else { await this.Navigation.PushModalAsync(new ChatPageForAndroid(selectChat._Id, selectChat.Name, selectChat.Image, 1)); }
                    }
                    else
                    {
                        if (selectChat.Image.Equals("groupicon.png")) { await this.Navigation.PushAsync(new GroupChatPageForIOS(selectChat._Id, selectChat.Name)); }
                        else { await this.Navigation.PushAsync(new ChatPageForIOS(selectChat._Id, selectChat.Name, selectChat.Image, 1)); }
                    }
                    // Clearing the selection lets the same entry be picked again; the resulting
                    // ItemSelected event finds SelectedItem null and does nothing.
                    listView1.SelectedItem = null;
                }
            }
            catch { }
        }
        private void listView1_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // While no request is running and the list is empty, nothing is loaded, so an
                // empty result does not start paging.
                if (this.IsPost == false && SpecificForProject.countObservableCollection(items, this.ItemType) == 0) { return; }
                // Only the item given by getItemWithItemIndexFromObservableCollection triggers the
                // next page when it scrolls into view.
                if (e.Item.Equals(SpecificForProject.getItemWithItemIndexFromObservableCollection(items, this.ItemType)))
                {
                    this.loadItems();
                }
            }
            catch { }
        }
        /// <summary>
        /// A new collection replaces the old one and is rebound to listView1, so calling this again
        /// starts the list over from offset 0.
        /// </summary>
        public async void firstLoadItems()
        {
            try
            {
                SpecificForProject.newObservableCollection(ref this.items, this.ItemType);
                SpecificForProject.setListViewItemsSourceObservableCollection(this.items, this.ItemType, this.listView1);
                IsBusy = true;
                Request listRequest = this.ListRequest;
                listRequest.Container["Offset"] = 0;
                listRequest.Container["Count"] = this.WillWantItemCount;
                Response res = await this.Postman.sendPackage(listRequest);
                // With the default page size of 10, a reply of 7 rows marks the end, and loadItems
                // makes no further requests.
                if (res.AffectedRows < WillWantItemCount) { this.IsNotLastItemArrive = false; }
                // Groups are added after the reply arrives but before the server rows are filled
                // in.
                addGroups();
                SpecificForProject.fillItemsObservableCollection(res, ref this.items, this.ItemType);
                downloadImagesFromUrl(res);
                IsBusy = false;
            }
            catch
            {
                // A failed first load, such as no reply, still shows the list.
                IsBusy = false;
            }
        }
        private async void loadItems()
        {
            try
            {
                // While a page is on its way, no second request goes out for the same offset.
                if (this.IsNotLastItemArrive == true && this.IsPost == false)
                {
                    // IsPost stays true while the request is in progress.
                    this.IsPost = true;
                    Request listRequest = this.ListRequest;
                    // The next page starts at the number of server chats already in the
                    // collection, that is without the group entries added by addGroups.
                    listRequest.Container["Offset"] = SpecificForProject.countObservableCollection(this.items, this.ItemType) - App.vt.getAllGroup().Count;
                    listRequest.Container["Count"] = this.WillWantItemCount;
                    // For example, with 3 groups and 13 listed entries, the request asks for 10
                    // rows starting at offset 10.
                    Response res = await this.Postman.sendPackage(listRequest);
                    if (res.AffectedRows < WillWantItemCount) { this.IsNotLastItemArrive = false; }
                    SpecificForProject.fillItemsObservableCollection(res, ref this.items, this.ItemType);
                    downloadImagesFromUrl(res);
                    this.IsPost = false;
                }
            }
            catch
            {
                // Clearing IsPost on failure lets the next triggering item retry the same offset.
                this.IsPost = false;
            }
        }
        /// <summary>
        /// On a worker thread, each chat parsed from the response is added to the local store
        /// through App.vt.addChats, but only when IsSaveDataBase is on and ItemType is Core.Chats;
        /// any error is dropped.
        /// </summary>
        private void saveDatabase(Response res)
        {
            Task.Run(() =>
            {
                try
                {
                    if (this.IsSaveDataBase == true && this.ItemType == typeof(Core.Chats))
                    {
                        var classItems = NewControls.Methods.addItemForGenericClassFromResponse<GalnoNor.Core.Chats>(res);
                        foreach (var classItem in classItems)
                        {
                            App.vt.addChats(classItem);
                        }
                    }
                }
                catch { }
            });
        }
        /// <summary>
        /// On a worker thread, each chat whose image name is neither blank nor "null" has its
        /// thumbnail downloaded into the "BigImage" folder if no file of that name is there yet.
        /// Downloads run one after another.
        /// </summary>
        private void downloadImagesFromUrl(Response res)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (this.IsHasImage == true&& this.ItemType == typeof(Core.Chats))
                    {
                        var classItems = NewControls.Methods.addItemForGenericClassFromResponse<GalnoNor.Core.Chats>(res);
                        foreach (var classItem in classItems)
                        {
                            if (classItem.Image.Trim().Length > 0 && !classItem.Image.Trim().Equals("null"))
                            {
                                bool isExists = await FileManager.fileExists("BigImage", classItem.Image);
                                if (isExists == false) { await FileManager.saveFileFromUrl("http://" + Helpers.Settings.ServerAddress + "/app/Images/Thumbnails/" + classItem.Image, "BigImage"); }
                            }
                        }
                    }
                }
                catch { }
            });
        }
        #endregion AllMethods
        #region AllVariables
        /// <summary>
        /// Typed as object and handled only through the SpecificForProject helpers, which receive
        /// it by ref so they can replace it.
        /// </summary>
        private object items;
        public bool IsSaveDataBase { get; set; } = true;
        public bool IsHasImage { get; set; } = true;
        /// <summary>
        /// Turns false once a page returns fewer rows than WillWantItemCount; nothing in this class
        /// sets it back to true.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        /// <summary>
        /// Page size for every request; as a byte it cannot exceed 255.
        /// </summary>
        public byte WillWantItemCount { get; set; } = 10;
        public Request ListRequest { get; set; }
        public NewControls.Postman Postman { get; set; }
        public Type ItemType { get; set; }
        /// <summary>
        /// Stored as a bindable property with a two-way default, so a bound view can follow the
        /// request state.
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create("IsPost", typeof(bool), typeof(ListPage), false, defaultBindingMode: BindingMode.TwoWay);
        public bool IsPost { get { return (bool)GetValue(IsPostProperty); } set { SetValue(IsPostProperty, value); } }
        /// <summary>
        /// Builds the chat list request, which asks for the _Id and Name fields with an _Owner
        /// binding of 13 and the current user's session key; the numeric request code is passed
        /// unchanged.
        /// </summary>
        private Request getChatsRequest()
        {
            Dictionary<string, object> binding = new Dictionary<string, object> { { "_Owner", 13 } };
            string[] fields = new string[] { "_Id", "Name"};
            Dictionary<string, object> dict = new Dictionary<string, object> { { "SessionKey", App.vt.getUser().SessionKey }, { "Bindings", binding },{ "Fields", fields } };
            return new Request(248430615, dict);
        }
        #endregion AllVariables
    }
}
