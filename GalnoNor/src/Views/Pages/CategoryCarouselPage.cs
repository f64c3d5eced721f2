/*
 * Shows the announcements of one category as swipeable detail pages, starting from a single empty
 * placeholder page. The constructor builds a list request for the category and starts the first
 * page load; `loadItems` asks for further pages, using the current item count as the offset, until
 * a short page arrives. Loaded items go into the shared `items` collection, which the carousel is
 * bound to, and their images are saved to local storage in the background. When the user swipes,
 * the page list is rebuilt so that only the current announcement and its direct neighbours are
 * kept as children.
 */
using GalnoNor.Core;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GalnoNor.Views.Pages
{
    using Methods = GalnoNor.NewControls.Methods;
    public class CategoryCarouselPage : CarouselPage
    {
        /// <summary>
        /// Holds the collection created by `SpecificForProject` for `ItemType`; the code here casts
        /// it to `ObservableCollection&lt;Announcement&gt;` when reading indexes and neighbours.
        /// </summary>
        object items;

        /// <summary>
        /// Set to false once a response returns fewer rows than `WillWantItemCount`; after that,
        /// `loadItems` sends no more requests.
        /// </summary>
        public Boolean IsNotLastItemArrive { get; set; } = true;
        public Boolean IsLoadItems { get; set; } = true;
        /// <summary>
        /// Page size sent as `Count` with every load request.
        /// </summary>
        public Byte WillWantItemCount { get; set; } = 10;
        Announcement currentAnnouncement;
        int currentAnnouncementIndex;
        int categoryId;
        sbyte seviye;
        byte say;

        /// <summary>
        /// Any exception thrown during setup is swallowed, so a failure leaves a page that is only
        /// partly set up.
        /// </summary>
        public CategoryCarouselPage(string title, int categoryId)
        {
            try
            {
                CurrentPageChanged += CategoryCarouselPage_CurrentPageChanged;
                // A detail page with no announcement is shown until the real items arrive.
                AnnouncementDetail pa = new AnnouncementDetail(null);
                Children.Add(pa);
                CurrentPage = pa;
                Title = title;
                this.categoryId = categoryId;
                Postman = App.Postman();
                // `categoryId` must be assigned before this call, because the request filter is
                // built from it.
                ListRequest = getAnnouncementOfCategory();
                ItemType = typeof(Announcement);
                IsHasImage = true;
                IsSaveDataBase = true;
                TemplatePageType = typeof(AnnouncementDetail);
                // Not awaited: the constructor returns before the first page of items has arrived.
                firstLoadItems();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Does nothing unless `currentAnnouncement` is already set. Otherwise it takes the
        /// announcement of the newly shown page, finds its position in `items` and rebuilds the
        /// neighbour pages around it.
        /// </summary>
        private void CategoryCarouselPage_CurrentPageChanged(object sender, EventArgs e)
        {
            if (currentAnnouncement != null)
            {
                currentAnnouncement = ((AnnouncementDetail)CurrentPage).CurrentAnnouncement;
                Title = currentAnnouncement.Title;
                currentAnnouncementIndex = ((ObservableCollection<Announcement>)items).IndexOf(currentAnnouncement);
                addPages();
            }
        }
        async void addPages()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (currentAnnouncement != null)
                {
                    // Pages are collected first and removed in a second loop, because removing
                    // from `Children` while enumerating it would break the enumeration.
                    List<AnnouncementDetail> removeOfChildren = new List<AnnouncementDetail>();
                    foreach (AnnouncementDetail item in Children)
                    {
                        if (currentAnnouncement != item.CurrentAnnouncement)
                        {
                            removeOfChildren.Add(item);
                        }
                    }

                    foreach (AnnouncementDetail item in removeOfChildren)
                    {
                        if (Children.Contains(item))
                        {
                            Children.Remove(item);
                        }
                    }
                    removeOfChildren = null;
                    // Example: with 10 items and index 3, the children become the pages for items
                    // 2, 3 and 4; at index 0 no previous page is inserted, and at index 9 no next
                    // page is added.
                    if ((currentAnnouncementIndex - 1) >= 0)
                    {
                        Children.Insert(0, new AnnouncementDetail(((ObservableCollection<Announcement>)items)[currentAnnouncementIndex - 1]));
                    }
                    if ((currentAnnouncementIndex + 1) <= ((ObservableCollection<Announcement>)items).Count - 1)
                    {
                        Children.Add(new AnnouncementDetail(((ObservableCollection<Announcement>)items)[currentAnnouncementIndex + 1]));
                    }
                }
            });
        }
        public async void firstLoadItems()
        {
            try
            {
                SpecificForProject.newObservableCollection(ref items, ItemType);
                SpecificForProject.setCarouselPageItemsSourceObservableCollection(items, ItemType, this);

                Request r = ListRequest;
                // The first load always starts at offset 0, whatever the request already holds.
                r.Container["Offset"] = 0;
                r.Container["Count"] = WillWantItemCount;

                Response response = await Postman.sendPackage(r);
                if (Methods.IsNotResponseNull(response))
                {
                    // Example: asking for 10 and receiving 7 rows means the category is exhausted.
                    if (response.AffectedRows < WillWantItemCount)
                    {
                        IsNotLastItemArrive = false;
                    }
                    SpecificForProject.fillItemsObservableCollection(response, ref items, ItemType);
                    downloadImagesFromUrl(response);
                    // A zero-row first response switches to `HeaderObject`, if one is set.
                    setHeader(response.AffectedRows);
                }
            }
            catch
            {
            }
        }
        async void loadItems()
        {
            try
            {
                if (IsLoadItems && IsNotLastItemArrive)
                {
                    Request r = ListRequest;
                    // The offset is the number of items already loaded, so with 20 items the next
                    // request asks for rows 20 to 29.
                    r.Container["Offset"] = SpecificForProject.countObservableCollection(items, ItemType);
                    r.Container["Count"] = WillWantItemCount;
                    Response response = await Postman.sendPackage(r);

                    if (Methods.IsNotResponseNull(response))
                    {
                        if (response.AffectedRows < WillWantItemCount)
                        {
                            IsNotLastItemArrive = false;
                        }
                        SpecificForProject.fillItemsObservableCollection(response, ref items, ItemType);
                        downloadImagesFromUrl(response);
                    }
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Runs on a background task, so the caller does not wait for the downloads; an exception
        /// ends the remaining downloads silently.
        /// </summary>
        void downloadImagesFromUrl(Response res)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (IsHasImage)
                    {
                        if (ItemType == typeof(Announcement))
                        {
                            ObservableCollection<Announcement> announcements = Methods.addItemForGenericClassFromResponse<Announcement>(res);
                            foreach (Announcement item in announcements)
                            {
                                // Skips null, empty, or literal "null" image names.
                                if (item.Image != null && item.Image.Length > 0 && item.Image != "null")
                                {
                                    // Files already present in "BigImage" are not downloaded
                                    // again.
                                    if (!(await FileManager.fileExists("BigImage", item.Image)))
                                    {
                                        await FileManager.saveFileFromUrl("http://" + Helpers.Settings.ServerAddress + "/media/Images/" + item.Image, "BigImage");
                                    }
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
        void setHeader(int affectedRows)
        {
            try
            {
                if (affectedRows == 0 && HeaderObject != null)
                {
                    // The cast throws if `HeaderObject` is not a `ContentPage`; that exception is
                    // swallowed and the current page stays as it was.
                    CurrentPage = (ContentPage)HeaderObject;
                }
            }
            catch { }
        }
        public Boolean IsSaveDataBase { get; set; }
        public Boolean IsHasImage { get; set; }
        public Postman Postman { get; set; }
        public Type ItemType { get; set; }
        public Request ListRequest { get; set; }
        public Object HeaderObject { get; set; }
        public Type TemplatePageType { get; set; }

        /// <summary>
        /// Builds the list request from `categoryId`: the bindings filter the rows, `Fields`
        /// selects the columns and the rows are ordered by `_Id`.
        /// </summary>
        Request getAnnouncementOfCategory()
        {
            Dictionary<string, object> bindings = new Dictionary<string, object>();
            bindings.Add("_Owner", 13);
            bindings.Add("Visibility", "Visible");
            // A `categoryId` of 0 filters on `_Group` with the value 0, not on `_Category`.
            if (categoryId == 0)
            {
                bindings.Add("_Group", categoryId);
            }
            else
            {   
                bindings.Add("_Category", categoryId);
            }

            String[] orderFields = { "_Id" };
            String[] fields = { "_Id",  "_Group", "_Category", "Title", "Text", "Image", "Visibility", "CreationTime", "UpdateTime", "PublishingTime", "Level", "Video" };

            Dictionary<string, object> requestContent = new Dictionary<string, object>();
            // Requires a logged-in user, because the user's session key is sent with the request.
            requestContent.Add("SessionKey", App.vt.getUser().SessionKey);
            requestContent.Add("Bindings", bindings);
            requestContent.Add("Fields", fields);
            requestContent.Add("OrderFields", orderFields);
            requestContent.Add("OrderDirection", 1);
            // These offset and count values are defaults; both loaders overwrite them in the
            // container before sending.
            requestContent.Add("Offset", 0);
            requestContent.Add("Count", 10);
            return new Request(248415490, requestContent);
        }
    }
}
