/*
 * Shows a paged list of items fetched from a server through a Postman, with an optional search bar
 * and toolbar buttons that open insert, update or detail pages. The constructor copies its
 * arguments into properties. Then init builds the toolbar and a grid of search bar, ListView and
 * activity indicator from those properties, and firstLoadItems requests the first page of
 * WillWantItemCount items. As rows appear, ListView_ItemAppearing calls loadItems, which asks for
 * the next page at an offset equal to the number of items held, until a short page arrives. Typing
 * three or more characters, not counting leading whitespace, swaps the ListView source to a
 * separate search collection filled through SearchRequest.
 */
using Newtonsoft.Json;
using GalnoNor.Core;
using GalnoNor.NewControls;
using GalnoNor.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GalnoNor.Views.Pages.SpecificObjects.ListPages.Members
{
    using Methods = GalnoNor.NewControls.Methods;
    public class MembersListPage : BaseContentPage
    {

        //// NESNELERİ TANIMLAMA BÖLÜMÜ
        private Postman postman;
        public bool IsHasImage { get; set; } = true;
        /// <summary>
        /// Stays true until a page reply holds fewer rows than WillWantItemCount; once false,
        /// loadItems sends no more page requests. Nothing in this class sets it back to true.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        /// <summary>
        /// Holds the full paged list in a collection created by the helper for ItemType, and is the
        /// ListView source whenever no search is active. It is typed as object, so every use goes
        /// through the SpecificForProject helpers together with ItemType.
        /// </summary>
        public object items;
        /// <summary>
        /// Holds the results of the latest search; it is emptied on each search bar change and
        /// shown in place of items while IsSearch is true.
        /// </summary>
        private object searchItems;
        // Counts the searches started, so only the newest one fills searchItems.
        private int searchCount;
        /// <summary>
        /// Created in init, so it is null until init has run.
        /// </summary>
        public ListView listView;
        // NESNELERİ TANIMLAMA BÖLÜMÜ

        #region Özellikler

        public bool IsSaveDataBase { get; set; }
        public string SearchColumnName { get; set; }
        public string ColumnName { get; set; }
        public Type ItemType { get; set; }
        /// <summary>
        /// Page size for every list request, and also the threshold below which a reply counts as
        /// the last page; as a byte it ranges from 0 to 255.
        /// </summary>
        public byte WillWantItemCount { get; set; }
        public ListViewCachingStrategy CachingStrategy { get; set; }
        public string ActivityIndicatorText { get; set; }
        /// <summary>
        /// Set from the byte margin argument, which converts to a Thickness with the same value on
        /// all four sides, e.g. 3 gives 3 on each side.
        /// </summary>
        public Thickness MainLayoutMargin { get; set; }

        ///////// INSERT  MODIFY /////////////////////
        public Type InsertPageType { get; set; }
        public bool IsModalInsertPage { get; set; }
        public bool IsDialogInsertPageType { get; set; }
        public DialogTexts InsertDialogTexts { get; set; }
        public bool InsertToolBarVisible { get; set; }
        /////////--DELETE--/////////////////////
        public string DeleteQuestionWillDisplayProperty { get; set; }
        public DialogTexts DeleteDialogTexts { get; set; }
        public bool DeleteToolBarVisible { get; set; }
        /////////--UPDATE--/////////////////////
        public Type UpdatePageType { get; set; }
        public bool IsModalUpdatePage { get; set; }
        public bool IsDialogUpdatePageType { get; set; }
        public DialogTexts UpdateDialogTexts { get; set; }
        public string UpdateWillDisplayProperty { get; set; }
        public bool UpdateToolBarVisible { get; set; }
        /////////-----------//////////////////
        public Type DetailPageType { get; set; }
        public bool IsModalDetailPage { get; set; } = true;
        public bool IsSelectedGoDetailPage { get; set; }
        /////////-----------//////////////////
        public bool IsSelectableListViewItem { get; set; }
        /// <summary>
        /// True while the search text, after leading whitespace is trimmed, has three or more
        /// characters; Refresh uses it to choose between searchItems and items.
        /// </summary>
        public bool IsSearch { get; set; }
        /// <summary>
        /// Set only when a search request is passed to the constructor, and init adds the search
        /// bar only when it is true, so the search handler never runs without SearchRequest.
        /// </summary>
        public bool IsSearchBarVisible { get; set; }
        public DataTemplate ListViewDataTemplate { get; set; }
        ///WORK WITH REQUEST///
        public Action InsertAction { get; set; }
        public Action DeleteAction { get; set; }
        public Action UpdateAction { get; set; }
        public Request ListRequest { get; set; }
        public Request SearchRequest { get; set; }
        public Request InsertRequest { get; set; }
        public Request DeleteRequest { get; set; }
        public Request UpdateRequest { get; set; }
        public Response ListResponse { get; set; }
        public Response InsertResponse { get; set; }
        public Response DeleteResponse { get; set; }
        public Response UpdateResponse { get; set; }
        public bool IsVisibleListViewHeader { get; set; }
        public string ListViewHeader { get; set; }
        public bool IsVisibleListViewFooter { get; set; }
        public string ListViewFooter { get; set; }
        public bool IsHasUnevenRows { get; set; }
        ///////////////////////////////
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create(nameof(IsPost), typeof(Boolean), typeof(ListPage), false, BindingMode.TwoWay, propertyChanged: null);
        public Boolean IsPost
        {
            get { return (Boolean)GetValue(IsPostProperty); }
            set { SetValue(IsPostProperty, value); }
        }
        #endregion

        #region MEMBERS LİST PAGE DOMAİN

        public enum ListDirection : byte
        {
            Up = 0,
            Down = 1
        }

        #endregion

        /// <summary>
        ///   Inherits from BaseContentPage
        /// </summary>
        /// <param name="title">Title: The title for your page</param>
        /// <param name="server">Server: Source for requests, your web address.</param>
        /// <param name="listRequest">ListRequest: Request to get a list from the server.</param>
        /// <param name="dataTemplate">DataTemplate: List Template as contentpage's content.</param>
        /// <param name="itemType">ItemType: The type for ListRequest</param>
        /// <param name="columnName">ColumnName: The column name will be changed when selected some item</param>
        /// <param name="margin">Margin: Page content margin</param>
        public MembersListPage(string title, GalnoNor.NewControls.ServerInfo server,
            Request listRequest, DataTemplate dataTemplate, Type itemType, string columnName, byte margin = 3,
            byte willWantItemCount = 10, Request searchRequest = null,
            Action insertAction = null, Request insertRequest = null, Type insertPageType = null,
            bool isModalInsertPageType = false, bool isDialogInsertPageType = false, DialogTexts insertDialogTexts = null, bool insertToolBarVisible = false,
            Action deleteAction = null, Request deleteRequest = null, DialogTexts deleteDialogTexts = null, string deleteQuestionWillDisplayProperty = "", bool deleteToolBarVisible = false,
            Action updateAction = null, Request updateRequest = null, Type updatePageType = null,
            bool isModalUpdatePageType = false, bool isDialogUpdatePageType = false, DialogTexts updateDialogTexts = null, string updateWillDisplayProperty = "", bool updateToolBarVisible = false,
            Type detailPageType = null, bool isModalDetailPageType = false, bool isSelectedGoDetailPage = false,
            bool isSelectableListViewItem = true, bool isVisibleListViewHeader = false, string listViewHeader = null, bool isVisibleListViewFooter = false, string listViewFooter = null, ListViewCachingStrategy cachingStrategy = ListViewCachingStrategy.RetainElement, bool isHasUnevenRows = true, string searchColumnName = "", string activityIndicatorText = "")
        {

            this.Title = title;
            this.ItemType = itemType;

            // Both collections are created before init, because init hands items to the ListView
            // as its source.
            GalnoNor.NewControls.SpecificForProject.newObservableCollection(ref items, itemType);
            GalnoNor.NewControls.SpecificForProject.newObservableCollection(ref searchItems, itemType);

            this.postman = new Postman();
            this.postman.server = server;
            ListRequest = listRequest;
            WillWantItemCount = willWantItemCount;
            ListViewDataTemplate = dataTemplate;
            CachingStrategy = cachingStrategy;
            SearchColumnName = searchColumnName;
            ColumnName = columnName;
            MainLayoutMargin = margin;

            // Without a search request IsSearchBarVisible stays false and no search bar is built.
            if (searchRequest != null)
            {
                SearchRequest = searchRequest;
                IsSearchBarVisible = true;
            }


            InsertAction = insertAction;
            InsertRequest = insertRequest;
            InsertPageType = insertPageType;
            IsModalInsertPage = isModalInsertPageType;
            IsDialogInsertPageType = isDialogInsertPageType;
            InsertDialogTexts = insertDialogTexts;
            InsertToolBarVisible = insertToolBarVisible;

            DeleteAction = deleteAction;
            DeleteRequest = deleteRequest;
            DeleteDialogTexts = deleteDialogTexts;
            DeleteQuestionWillDisplayProperty = deleteQuestionWillDisplayProperty;
            DeleteToolBarVisible = deleteToolBarVisible;

            UpdateAction = updateAction;
            UpdateRequest = updateRequest;
            UpdatePageType = updatePageType;
            IsModalUpdatePage = isModalUpdatePageType;
            IsDialogUpdatePageType = isDialogUpdatePageType;
            UpdateDialogTexts = updateDialogTexts;
            UpdateWillDisplayProperty = updateWillDisplayProperty;
            UpdateToolBarVisible = updateToolBarVisible;

            DetailPageType = detailPageType;
            IsModalDetailPage = isModalDetailPageType;
            IsSelectedGoDetailPage = isSelectedGoDetailPage;

            // The loading grid built in init shows this resource text.
            ActivityIndicatorText = Res.PleaseWait;


            IsSelectableListViewItem = isSelectableListViewItem;
            IsVisibleListViewHeader = isVisibleListViewHeader;
            IsVisibleListViewFooter = isVisibleListViewFooter;
            ListViewHeader = listViewHeader;
            ListViewFooter = listViewFooter;

            IsHasUnevenRows = isHasUnevenRows;

            // init reads the properties set above (toolbar flags, CachingStrategy, template,
            // IsSearchBarVisible), so it must run after them; firstLoadItems is not awaited and
            // fills items, which the ListView already shows.
            init();
            firstLoadItems();
        }
        /// <summary>
        /// Runs on each change of the search bar text: short text restores items as the ListView
        /// source, longer text shows searchItems and requests matches.
        /// </summary>
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                // The search list is emptied on every keystroke, and a reply to earlier text is
                // dropped once newer text is searched, so results from earlier text never mix
                // with the new ones.
                if (searchItems != null)
                {
                    GalnoNor.NewControls.SpecificForProject.clearObservableCollection(ref searchItems, ItemType);
                }
                else
                {
                    GalnoNor.NewControls.SpecificForProject.newObservableCollection(ref searchItems, ItemType);
                }

                string searchText = string.Empty;
                if (e.NewTextValue != null)
                {
                    // Only leading whitespace is removed, so trailing spaces count toward the
                    // length and are sent with the request.
                    searchText = e.NewTextValue.TrimStart();
                    

                }

                // Example: "  ab" trims to "ab", length 2, so the full list comes back; "abc"
                // starts a search.
                if (searchText.Length <= 2)
                {
                    IsSearch = false;
                    GalnoNor.NewControls.SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);
                    return;
                }
                else
                {
                    IsSearch = true;
                }
                // IsPost stays true until the newest search reply arrives, which also keeps
                // loadItems from sending a page request meanwhile.
                IsPost = true;
                GalnoNor.NewControls.SpecificForProject.setListViewItemsSourceObservableCollection(searchItems, ItemType, listView);

                Request req = SearchRequest;
                // The text is wrapped in percent signs, so "abc" is sent as "%abc%".
                req.Container["PartialName"] = string.Format("%{0}%", searchText);
                // Example: typing "abc" then "abcd" gives numbers 1 and 2; if the reply for 1
                // arrives last, 1 no longer equals searchCount and that reply is dropped.
                int search = ++searchCount;
                Response res = await postman.sendPackage(req);
                // The newer search fills the list and ends IsPost.
                if (search != searchCount)
                    return;
                GalnoNor.NewControls.SpecificForProject.fillItemsObservableCollection(res, ref searchItems, ItemType);
                IsPost = false;
            }
            catch
            {
                // A failed send or fill still ends the busy state, so the indicator stops.
                IsPost = false;
            }


        }

        /// <summary>
        /// Runs each configured action in the order insert, update, delete, then opens the detail
        /// page when enabled; because all steps share one try, an action that throws skips the
        /// later steps.
        /// </summary>
        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {


            try
            {

                if (e == null) return;
                if (InsertAction != null)
                    InsertAction();
                if (UpdateAction != null)
                    UpdateAction();
                if (DeleteAction != null)
                    DeleteAction();
                if (IsSelectedGoDetailPage && DetailPageType != null)
                    goDetail();
                // Clearing the selection has to come after goDetail, which builds the detail page
                // from listView.SelectedItem before its first await.
                if (!IsSelectableListViewItem)
                    listView.SelectedItem = null;
            }
            catch
            {


            }

        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {




        }
        /// <summary>
        /// Pages in further items as rows scroll into view: when the appearing row equals the item
        /// the helper returns from items, loadItems is asked for the next page.
        /// </summary>
        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

            try
            {
                // loadItems itself returns at once while IsPost is true, so passing this check
                // during a request sends no duplicate.
                if (IsPost || GalnoNor.NewControls.SpecificForProject.countObservableCollection(items, ItemType) > 0)
                {


                    // A null e.Item throws here and the exception is swallowed by the catch.
                    if (e.Item.Equals(GalnoNor.NewControls.SpecificForProject.getItemWithItemIndexFromObservableCollection(items, ItemType)))
                    {

                        loadItems();

                    }



                }
            }
            catch
            {


            }

        }
        /// <summary>
        ///  Create a grid main layoyut and set to this.Content
        /// </summary>
        public bool init()
        {
            // Returns true only when the whole layout was built and assigned to Content; any
            // exception yields false and leaves Content unchanged.
            bool r = false;
            // Each ++rowCount names the row just added: with a search bar the rows are 0 search
            // bar, 1 list, 2 indicator; without it, 0 list and 1 indicator.
            int rowCount = -1; // when add a row it must be equal to indexOrder for rows
            try
            {

                // Toolbar items are added before the layout is built, each in the primary area
                // with priority 0.
                if (InsertToolBarVisible) insertToolbarItem();
                if (DeleteToolBarVisible) deleteToolbarItem();

                if (UpdateToolBarVisible) updateToolbarItem();


                Grid MainLayout = new Grid
                {
                    Children = {

                      },
                    Margin = MainLayoutMargin
                };


                // The list part binds to this page, so its visibility follows IsBusy through
                // ConverterBoolReverse; the loading grid added below also binds to IsBusy.
                Grid listViewGrid = new Grid { BindingContext = this };
                listViewGrid.SetBinding(Grid.IsVisibleProperty, nameof(IsBusy), BindingMode.Default, new ConverterBoolReverse());

                listViewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                if (IsSearchBarVisible)
                {
                    // The search bar row has a fixed height of 40, while the list row added later
                    // takes the remaining space.
                    RowDefinition searchBarRow_0 = new RowDefinition { Height = 40 };
                    listViewGrid.RowDefinitions.Add(searchBarRow_0);
                    SearchBar searchBar0 = new SearchBar();
                    searchBar0.TextChanged += SearchBar_TextChanged;
                    listViewGrid.Children.Add(searchBar0, 0, ++rowCount);
                }

                listView = new ListView(CachingStrategy);
                listView.ItemTapped += ListView_ItemTapped;
                listView.HasUnevenRows = IsHasUnevenRows;
                listView.Header = ListViewHeader;
                listView.Footer = ListViewFooter;
                listView.ItemTemplate = ListViewDataTemplate;



                // The ListView starts on items; searches swap its source to searchItems and back.
                GalnoNor.NewControls.SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);

                listView.ItemAppearing += ListView_ItemAppearing;

                RowDefinition listViewRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };

                listViewGrid.RowDefinitions.Add(listViewRow);

                listViewGrid.Children.Add(listView, 0, ++rowCount);

                BaseActivityIndicator activityIndicator = new BaseActivityIndicator();
                activityIndicator.BindingContext = this;
                // The indicator runs while IsPost is true, so it shows page loads and searches but
                // not the first load, which sets IsBusy instead.
                activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(IsPost), BindingMode.Default);

                RowDefinition activityIndRow = new RowDefinition { Height = activityIndicator.RowHeight };
                listViewGrid.RowDefinitions.Add(activityIndRow);
                listViewGrid.Children.Add(activityIndicator, 0, ++rowCount);


                // Both children share MainLayout's single cell and overlap, so which one shows is
                // decided by their IsBusy bindings.
                MainLayout.Children.Add(listViewGrid);
                MainLayout.Children.Add(LoadingGrid.createLoadingGrid(this, nameof(IsBusy), ActivityIndicatorText));


                Content = MainLayout;
                r = true;
            }
            catch
            {
                r = false;

            }

            return r;
        }
        /// <summary>
        /// Loads the first page at offset 0 while IsBusy is set. Example: with WillWantItemCount
        /// 10, a reply of 7 rows marks the last page and stops paging, while a reply of exactly 10
        /// lets loadItems ask for offset 10 next.
        /// </summary>
        public async void firstLoadItems()
        {

            try
            {
                IsBusy = true;
                Request r = ListRequest;
                // Offset and Count are written into the container before the send; loadItems sets
                // the same keys for later pages.
                r.Container["Offset"] = 0;
                r.Container["Count"] = WillWantItemCount;
                Response res = await postman.sendPackage(r);

                if (res.AffectedRows < WillWantItemCount)
                {
                    this.IsNotLastItemArrive = false;
                }

                GalnoNor.NewControls.SpecificForProject.fillItemsObservableCollection(res, ref items, ItemType);
                IsBusy = false;

            }
            catch
            {
                // A failed first load, such as no reply, still shows the list.
                IsBusy = false;
            }

        }
        /// <summary>
        /// Requests the next page through ListRequest and fills items with the reply.
        /// </summary>
        private async void loadItems()
        {

            try
            {

                // IsNotLastItemArrive turns false as soon as a page comes back short, and after
                // that no more page requests are sent. While a page or a search is on its way, no
                // second request goes out for the same offset.
                if (IsNotLastItemArrive && !IsPost)
                {
                    IsPost = true;
                    Request r = ListRequest;
                    // The offset is the number of items already held: after two pages of 10,
                    // Offset is 20 and Count stays 10.
                    r.Container["Offset"] = GalnoNor.NewControls.SpecificForProject.countObservableCollection(items, ItemType);
                    r.Container["Count"] = WillWantItemCount;
                    Response res = await postman.sendPackage(r);

                    if (res.AffectedRows < WillWantItemCount)
                    {
                        this.IsNotLastItemArrive = false;
                    }

                    GalnoNor.NewControls.SpecificForProject.fillItemsObservableCollection(res, ref items, ItemType);

                    IsPost = false;

                }



            }
            catch
            {
                // A failed request clears IsPost without touching IsNotLastItemArrive, so the next
                // appearing row can retry the same offset.
                IsPost = false;
            }
        }


        private void saveDatabase(Response res)
        {
            System.Threading.Tasks.Task.Run(() =>//Other thread
            {
                try
                {
                    if (IsSaveDataBase)
                    {
                        if (ItemType == typeof(Member))
                        {
                            foreach (Member m in Methods.addItemForGenericClassFromResponse<Member>(res))
                            {

                            }

                        }
                    }

                }
                catch
                {

                }

            });


        }

        private void downloadImagesFromUrl(Response res)
        {
        }

        private Request getMemberWhoAmI(Int32 _memberId)
        {
            Dictionary<string, object> _value = new Dictionary<string, object>();
            _value.Add("_Owner", _memberId);
            Dictionary<string, object> _container = new Dictionary<string, object>();
            _container.Add("SessionKey", App.vt.getUser().SessionKey);
            _container.Add("Bindings", _value);




            return new Request(248415245, _container);
        }


        /// <summary>
        ///  Refresh listview items according to items variable
        /// </summary>
        public void Refresh()
        {
            // Setting ItemsSource to null first makes the next assignment a real change, even when
            // the same collection is set again.
            try
            {
                listView.ItemsSource = null;
                // Shows searchItems while a search is active, otherwise items.
                if (IsSearch)
                {
                    GalnoNor.NewControls.SpecificForProject.setListViewItemsSourceObservableCollection(searchItems, ItemType, listView);
                }
                else
                {
                    GalnoNor.NewControls.SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);
                }

            }
            catch
            {



            }



        }

        /// <summary>
        /// Clear items varible
        /// </summary>
        public void ItemsClear()
        {

            try
            {
                // Only items is emptied; a null items is left null.
                if (items != null)
                {

                    GalnoNor.NewControls.SpecificForProject.clearObservableCollection(ref items, ItemType);
                }

            }
            catch
            {


            }



        }

        #region TOOLBAR OPERATIONS

        private void insertToolbarItem()
        {
            try
            {
                // The action is built at this point, so it captures the modal, dialog and page
                // type values that are current when init runs.
                this.ToolbarItems.Add(new ToolbarItem("Ekle", "addx.png",
                    getActionOpenAsyncInsertPage(IsModalInsertPage, IsDialogInsertPageType, InsertPageType),
                  ToolbarItemOrder.Primary, 0));


            }
            catch
            {


            }

        }
        private Action getActionOpenAsyncInsertPage(Boolean modalValue, Boolean IsDialog, Type cp)
        {

            return async () =>
            {

                try
                {

                    // With the dialog flag set nothing opens. Otherwise the page type needs a
                    // parameterless constructor, and a null or unsuitable type makes Activator
                    // throw, which the catch below swallows.
                    if (!IsDialog)
                    {
                        if (modalValue)
                        {
                            await this.Navigation.PushModalAsync(((ContentPage)Activator.CreateInstance(cp)));
                        }
                        else
                        {
                            await this.Navigation.PushAsync(((ContentPage)Activator.CreateInstance(cp)));
                        }


                    }

                }
                catch
                {


                }


            };
        }

        private void deleteToolbarItem()
        {
            try
            {
                this.ToolbarItems.Add(new ToolbarItem("Sil", "deletex.png",
                    getActionOpenAsyncDeletePage(),
                   ToolbarItemOrder.Primary, 0));


            }
            catch
            {


            }

        }

        private Action getActionOpenAsyncDeletePage()
        {

            return () =>
            {


            };
        }
        private void goDetail()
        {

            try
            {
                // The async action is invoked without being awaited, since it is typed as Action.
                getActionOpenAsyncDetailPage(IsModalDetailPage, DetailPageType)();
            }
            catch
            {

            }

        }

        private Action getActionOpenAsyncDetailPage(Boolean modalValue, Type cp)
        {

            return async () =>
            {

                try
                {
                    if (modalValue)
                    {
                        // The selected item is passed to the page's constructor, so DetailPageType
                        // needs a constructor that takes one argument of the item's type.
                        await this.Navigation.PushModalAsync(((ContentPage)Activator.CreateInstance(cp, listView.SelectedItem)));
                    }
                    else
                    {
                        await this.Navigation.PushAsync(((ContentPage)Activator.CreateInstance(cp, listView.SelectedItem)));
                    }


                }
                catch
                {


                }


            };
        }

        private void updateToolbarItem()
        {
            try
            {

                // As with insert, the values are captured when init runs, so changing the update
                // properties afterwards does not affect this button.
                this.ToolbarItems.Add(new ToolbarItem("Güncelle", "updatex.png",
                    getActionOpenAsyncUpdatePage(IsModalUpdatePage, IsDialogUpdatePageType, UpdatePageType),
                  ToolbarItemOrder.Primary, 0));


            }
            catch
            {


            }

        }

        private Action getActionOpenAsyncUpdatePage(Boolean modalValue, Boolean IsDialog, Type cp)
        {

            return async () =>

            {
                try
                {
                    // Nothing opens without a selected row, because the update page is built from
                    // it.
                    if (listView.SelectedItem == null) { return; }

                    if (!IsDialog)
                    {

                        if (modalValue)
                        {
                            // Like the detail page, UpdatePageType needs a constructor that takes
                            // the selected item as its only argument.
                            await this.Navigation.PushModalAsync(((ContentPage)Activator.CreateInstance(cp, listView.SelectedItem)));
                        }
                        else
                        {
                            await this.Navigation.PushAsync(((ContentPage)Activator.CreateInstance(cp, listView.SelectedItem)));
                        }


                    }
                }
                catch
                {


                }


            };
        }

        #endregion TOOLBAR OPERATIONS

    }


}
