/*
 * List view that pages server data into an observable collection of ItemType and loads more as the
 * user scrolls. firstLoadItems, also run on pull-to-refresh, resets paging, binds a fresh
 * collection, hides the list while ParentContentPage.IsBusy is true and fetches the first
 * WillWantItemCount rows. Each ItemAppearing compares the shown item with one the project helper
 * picks from the collection; on a match, loadItems fetches the next batch, using the current count
 * as the offset. IsPost marks a request in flight so no second one is sent, and a batch smaller
 * than the page size ends paging. Announcement and member images are saved in the background after
 * each batch.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using GalnoNor.Core;
using GalnoNor.Models;
using System.Threading.Tasks;

namespace GalnoNor.NewControls
{
    public class BaseListView : ListView
    {

        /// <summary>
        /// Cleared when a batch comes back short; firstLoadItems sets it to true again.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        public bool IsLoadItems { get; set; } = true;
        public bool IsSelectableListViewItem { get; set; } = true;
        private Object items;
        public bool IsSaveDataBase { get; set; }
        public bool IsHasImage { get; set; }
        public bool GoCarouselPage { get; set; }
        public Postman Postman { get; set; }
        public Type ItemType { get; set; }
        public Request ListRequest { get; set; }
        /// <summary>
        /// A byte, so 0 to 255. It serves as both the batch size requested and the short-batch
        /// threshold.
        /// </summary>
        public byte WillWantItemCount { get; set; } = 10;
        public DataTemplate DataTemplate { get; set; }
        public Object HeaderObject { get; set; }
        public ContentPage ParentContentPage { get; set; }
        /// <summary>
        /// Being bindable lets other views bind to IsPost. It defaults to false, meaning no load
        /// request is pending.
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create(
                                                propertyName: "IsPost",
                                                returnType: typeof(bool),
                                                declaringType: typeof(ListPage),
                                                defaultValue: false,
                                                defaultBindingMode: BindingMode.OneWay,
                                                validateValue: null,
                                                propertyChanged: null);

        public bool IsPost
        {
            get => (bool)GetValue(IsPostProperty);
            set => SetValue(IsPostProperty, value);
        }

        /// <summary>
        /// These handlers drive scroll paging, the tap-selection rule and pull-to-refresh.
        /// </summary>
        public BaseListView() : base()
        {
            this.HasUnevenRows = true;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.ItemAppearing += this.BaseListView_ItemAppearing;
            this.ItemTapped += BaseListView_ItemTapped;
            this.Refreshing += BaseListView_Refreshing;
        }

        /// <summary>
        /// Clearing Header removes an empty-list header set by an earlier load. firstLoadItems is
        /// not awaited, so IsRefreshing turns false as soon as the request starts, not when the
        /// rows arrive.
        /// </summary>
        private void BaseListView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                this.Header = null;
                firstLoadItems();
                this.IsRefreshing = false;
            }
            catch
            {
            
            }
        }

        /// <summary>
        /// When items are not selectable, clearing SelectedItem right after a tap removes the
        /// highlight.
        /// </summary>
        private void BaseListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!IsSelectableListViewItem)
                {
                    this.SelectedItem = null;
                }
            }
            catch
            {
            
            }
            
        }
        
        public void BaseListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // An empty collection with no request pending is ignored, because there is no item
                // to trigger the next batch.
                if(!IsPost && SpecificForProject.countObservableCollection(items, ItemType) == 0)
                {
                    return;
                }
                
                // Only the item the helper returns triggers a load; every other appearing item is
                // passed over.
                object itemForLoad = SpecificForProject.getItemWithItemIndexFromObservableCollection(items, ItemType);
                if (itemForLoad != null && e.Item.Equals(itemForLoad))
                {
                    loadItems();
                }
            }
            catch
            {
            
            }
            
        }

        public async void firstLoadItems()
        {
            try
            {
                // IsVisible is bound to the inverse of the page's IsBusy, so the list hides while
                // the first batch loads. ParentContentPage, Postman and ListRequest must be set
                // before this runs.
                Binding ib = new Binding("IsBusy", source: ParentContentPage, converter: new ConverterBoolReverse());
                this.SetBinding(ListView.IsVisibleProperty, ib);

                // A fresh collection replaces the old one before the first request, so the items
                // source always points at it, and paging starts over with it.
                IsNotLastItemArrive = true;
                SpecificForProject.newObservableCollection(ref items, ItemType);
                SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, this);

                // A template set through DataTemplate becomes the item template; without one the
                // list keeps the ItemTemplate its page gave it.
                this.ItemTemplate = DataTemplate ?? ItemTemplate;

                ParentContentPage.IsBusy = true;

                Request rq = ListRequest;
                rq.Container[ApiBaseConst.API_OFFSET_PROPERTY] = 0;
                rq.Container[ApiBaseConst.API_COUNT_PROPERTY] = WillWantItemCount;
                Response res = await Postman.sendPackage(rq);
                // If the response is null, the collection stays empty and no header is set.
                if (Methods.IsNotResponseNull(res))
                {
                    // With 10 requested and 4 returned, no further scroll loads happen until a
                    // refresh.
                    if (res.AffectedRows < WillWantItemCount)
                    {
                        IsNotLastItemArrive = false;
                    }


                    SpecificForProject.fillItemsObservableCollection(res, ref items, ItemType);


                    goCarouselPage();
                    downloadImagesFromUrl(res);
                    setHeader(res.AffectedRows);
                }

                ParentContentPage.IsBusy = false;
            }
            catch
            {
                // A failed first load still shows the list.
                ParentContentPage.IsBusy = false;
            }
            
        }

        /// <summary>
        /// The load is skipped while IsLoadItems is false, after the last batch, or while another
        /// load is pending.
        /// </summary>
        private async void loadItems()
        {
            try
            {
                // While a page is on its way, IsPost keeps another request for the same offset out.
                if (IsLoadItems && IsNotLastItemArrive && !IsPost)
                {
                    // The flag is set before the await and cleared both after it and in the catch,
                    // so a failed request does not block later loads.
                    IsPost = true;
                    Request rq = ListRequest;
                    // For example, with 30 items held, the request starts at offset 30 and asks
                    // for WillWantItemCount more.
                    rq.Container[ApiBaseConst.API_OFFSET_PROPERTY] = SpecificForProject.countObservableCollection(items, ItemType);
                    rq.Container[ApiBaseConst.API_COUNT_PROPERTY] = WillWantItemCount;
                    Response res = await Postman.sendPackage(rq);
                    if (Methods.IsNotResponseNull(res))
                    {
                        if (res.AffectedRows < WillWantItemCount)
                        {
                            IsNotLastItemArrive = false;
                        }

                        SpecificForProject.fillItemsObservableCollection(res, ref items, ItemType);
                        downloadImagesFromUrl(res);
                    }
                    IsPost = false;
                }
            }
            catch
            {
                IsPost = false;
            }
            
        }

        private void saveDatabase(Response res)
        {
            Task.Run(() =>
            {
                try
                {
                    if (IsSaveDataBase && ItemType == typeof(Announcement))
                    {
                        foreach(Announcement item in Methods.addItemForGenericClassFromResponse<Announcement>(res))
                        {
                            App.vt.addAnnouncement(item);
                        }
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// The work runs on a pool thread through Task.Run. Announcement images come from
        /// /gallery/Images/ and member images from /gallery/Images/Thumbnails/ on
        /// Helpers.Settings.ServerAddress, and both are saved in "BigImage" unless a file with that
        /// name already exists. Any error ends the whole pass quietly.
        /// </summary>
        private void downloadImagesFromUrl(Response res)
        {
            Task.Run(async () => 
            {
                try
                {
                    if (IsHasImage)
                    {
                        if (ItemType == typeof(Announcement))
                        {
                            ObservableCollection<Announcement> announcementsNeedDownloadImage = Methods.addItemForGenericClassFromResponse<Announcement>(res);

                            foreach (Announcement item in announcementsNeedDownloadImage)
                            {
                                // Announcement image names that are null, empty or the text "null"
                                // are skipped.
                                if (item.Image != null && item.Image.Length != 0 && item.Image != "null")
                                {
                                    if (!await FileManager.fileExists("BigImage", item.Image))
                                    {
                                        await FileManager.saveFileFromUrl(String.Format("http://" + Helpers.Settings.ServerAddress + "/gallery/Images/{0}", item.Image), "BigImage");
                                    }
                                }
                            }
                        }

                        //Member image

                        if (ItemType == typeof(Member))
                        {


                            ObservableCollection<Member> memberImageDownloadLocal = Methods.addItemForGenericClassFromResponse<Member>(res);

                            foreach (Member item in memberImageDownloadLocal)
                            {
                                if (!await FileManager.fileExists("BigImage", item.Image))
                                {
                                    await FileManager.saveFileFromUrl(String.Format("http://" + Helpers.Settings.ServerAddress + "/gallery/Images/Thumbnails/{0}", item.Image), "BigImage");
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// HeaderObject becomes the list header only when the first batch is empty; a refresh
        /// clears it again before reloading.
        /// </summary>
        private void setHeader(int affectedRows)
        {
            try
            {
                if (affectedRows == 0 && HeaderObject != null)
                {
                    this.Header = HeaderObject;
                }
            }
            catch
            {
            }
        }

        private void goCarouselPage()
        {
            try
            {
                if (GoCarouselPage)
                {

                }
            }
            catch
            {
            
            }
        }
    }
}
