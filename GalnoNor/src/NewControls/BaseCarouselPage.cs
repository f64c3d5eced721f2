/*
 * Carousel page that fills an observable collection of ItemType from a server list request, one
 * batch at a time. firstLoadItems creates a fresh collection, binds it as the page's items source,
 * then asks for rows from offset 0. loadItems asks for the next batch, using the current item
 * count as the offset. A batch smaller than WillWantItemCount clears IsNotLastItemArrive, which
 * stops any further loadItems calls. After each batch, announcement images are saved in the
 * background, and an empty first batch turns to HeaderObject as the current page.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalnoNor.Core;
using GalnoNor.Models;

namespace GalnoNor.NewControls
{
    public class BaseCarouselPage : CarouselPage
    {
        /// <summary>
        /// Once this is false, only a new page instance brings it back, because firstLoadItems does
        /// not reset it.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        public bool IsLoadItems { get; set; } = true;
        private Object items;
        public bool IsSaveDataBase { get; set; }
        public bool IsHasImage { get; set; }
        public Postman Postman { get; set; }
        public Type ItemType { get; set; }
        public Request ListRequest { get; set; }
        /// <summary>
        /// As a byte it ranges from 0 to 255. It is both the batch size asked for and the threshold
        /// for the last batch.
        /// </summary>
        public byte WillWantItemCount { get; set; } = 10;
        public Object Items { get { return items; } set { items = value; } }
        public Object HeaderObject { get; set; }
        public Type TemplatePageType { get; set; }

        public BaseCarouselPage()
        {
        
        }

        /// <summary>
        /// Being async void, it cannot be awaited, so callers cannot tell when the collection is
        /// filled. Its catch drops every failure, leaving the new, empty collection in place.
        /// Postman, ListRequest and ItemType must be set before it runs.
        /// </summary>
        public async void firstLoadItems()
        {
            try
            {
                SpecificForProject.newObservableCollection(ref items, ItemType);
                SpecificForProject.setCarouselPageItemsSourceObservableCollection(items, ItemType, this);

                Request rq = ListRequest;
                rq.Container[ApiBaseConst.API_OFFSET_PROPERTY] = 0;
                rq.Container[ApiBaseConst.API_COUNT_PROPERTY] = WillWantItemCount;
                Response res = await Postman.sendPackage(rq);
                if (Methods.IsNotResponseNull(res))
                {
                    // With WillWantItemCount 10, a reply of 7 rows marks the end, while a reply of
                    // exactly 10 allows one more request, even if it comes back empty.
                    if (res.AffectedRows < WillWantItemCount)
                    {
                        IsNotLastItemArrive = false;
                    }


                    SpecificForProject.fillItemsObservableCollection(res, ref items, ItemType);


                    downloadImagesFromUrl(res);
                    setHeader(res.AffectedRows);
                }


            }
            catch
            {
            
            }

        }

        private async void loadItems()
        {
            try
            {
                if (IsLoadItems && IsNotLastItemArrive)
                {
                    Request rq = ListRequest;
                    // The offset is the number of items already held. With 20 loaded, the next
                    // request asks for rows starting at 20.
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
                }
            }
            catch
            { }

        }
        
        /// <summary>
        /// The work runs through Task.Run, so the UI is not held up and any error is swallowed.
        /// Only announcements are handled, and only when IsHasImage is set.
        /// </summary>
        private void downloadImagesFromUrl(Response res)
        {
            Task.Run(async () =>
            {
                try
                {
                    if (IsHasImage && ItemType == typeof(GalnoNor.Core.Announcement))
                    {
                        ObservableCollection<GalnoNor.Core.Announcement> announcementsNeedDownloadImage = Methods.addItemForGenericClassFromResponse<GalnoNor.Core.Announcement>(res);

                        foreach (GalnoNor.Core.Announcement item in announcementsNeedDownloadImage)
                        {
                            // An image name is skipped when it is null, empty, or the literal text
                            // "null". A file already in "BigImage" is not fetched again.
                            if (item.Image != null && item.Image.Length != 0 && item.Image != "null")
                            {
                                if (!await FileManager.fileExists("BigImage", item.Image))
                                {
                                    await FileManager.saveFileFromUrl(String.Format("http://" + Helpers.Settings.ServerAddress + "/gallery/Images/{0}", item.Image), "BigImage");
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
        /// Only a zero-row result with a HeaderObject set changes the page. HeaderObject must be a
        /// ContentPage; otherwise the cast throws and the catch ignores it.
        /// </summary>
        private void setHeader(int affectedRows)
        {
            try
            {
                if (affectedRows == 0 && HeaderObject != null)
                {
                    this.CurrentPage = (ContentPage)HeaderObject;
                }
            }
            catch
            {
            }
        }
        

    }
}
