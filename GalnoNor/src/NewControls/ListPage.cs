/*
 * Shows a paged list of items fetched from a server, with an optional search bar and toolbar
 * entries for adding, editing and deleting. The constructor stores its options, init builds the
 * layout, and firstLoadItems fetches the first page. After that, ListView_ItemAppearing calls
 * loadItems for the next page when a chosen item comes into view. Two collections are kept: items
 * for the paged list and searchItems for search results, and the list view is rebound between
 * them. IsBusy covers the first load with a full loading grid, while IsPost drives the small
 * activity indicator and stops loadItems from sending a second page request while one is out.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    public class ListPage : BaseContentPage
    {
        /// <summary>
        /// One instance, given its server in the constructor; every list, search and paging request
        /// goes through it, and the dialogs reuse its server.
        /// </summary>
        Postman postman;
        /// <summary>
        /// Built at run time by SpecificForProject for ItemType, so it is typed as object and
        /// always handled through SpecificForProject helpers. It is also handed to
        /// SimpleInsertDialog.
        /// </summary>
        public object items;
        /// <summary>
        /// Holds search results; it is bound to the list view only while IsSearch is true.
        /// </summary>
        object searchItems;
        // Counts the searches started, so only the newest one fills searchItems.
        int searchCount;
        /// <summary>
        /// Stays null until init runs. Refresh and the toolbar and tap handlers all read it.
        /// </summary>
        public ListView listView;

        /// <summary>
        /// Cleared once a reply holds fewer rows than WillWantItemCount; after that, loadItems
        /// sends no more requests.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        /// <summary>
        /// The constructor overwrites this default with isModalDetailPageType, whose default is
        /// false.
        /// </summary>
        public bool IsModalDetailPage { get; set; } = true;

        /// <summary>
        /// Bindable so the activity indicator built in init follows IsPost through a binding to
        /// this page.
        /// </summary>
        public static readonly BindableProperty IsPostProperty =
            BindableProperty.Create("IsPost", typeof(bool), typeof(ListPage), false, BindingMode.OneWay);
        public bool IsPost
        {
            get { return (bool)GetValue(IsPostProperty); }
            set { SetValue(IsPostProperty, value); }
        }



        public enum ListDirection : byte
        {
            Up = 0, Down = 1
        }
        public string SearchColumnName { get; set; }
        public string ColumnName { get; set; }
        public System.Type ItemType { get; set; }
        /// <summary>
        /// Rows asked for per request; being a byte, it cannot exceed 255.
        /// </summary>
        public byte WillWantItemCount { get; set; }
        public ListViewCachingStrategy CachingStrategy { get; set; }
        public string ActivityIndicatorText { get; set; }

        public Thickness MainLayoutMargin { get; set; }

        public System.Type InsertPageType { get; set; }
        public bool IsModalInsertPage { get; set; }
        public bool IsDialogInsertPageType { get; set; }
        public DialogTexts InsertDialogTexts { get; set; }
        public bool InsertToolBarVisible { get; set; }

        public string DeleteQuestionWillDisplayProperty { get; set; }
        public DialogTexts DeleteDialogTexts { get; set; }
        public bool DeleteToolBarVisible { get; set; }

        public System.Type UpdatePageType { get; set; }
        public bool IsModalUpdatePage { get; set; }
        public bool IsDialogUpdatePageType { get; set; }
        public DialogTexts UpdateDialogTexts { get; set; }
        public string UpdateWillDisplayProperty { get; set; }
        public bool UpdateToolBarVisible { get; set; }

        public System.Type DetailPageType { get; set; }

        public bool IsSelectedGoDetailPage { get; set; }
        public bool IsSelectableListViewItem { get; set; }
        public bool IsSearch { get; set; }
        public bool IsSearchBarVisible { get; set; }

        public DataTemplate ListViewDataTemplate { get; set; }

        public System.Action InsertAction { get; set; }
        public System.Action DeleteAction { get; set; }
        public System.Action UpdateAction { get; set; }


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

        public ListPage(string title,
                        ServerInfo server,
                        Request listRequest,
                        DataTemplate dataTemplate,
                        System.Type itemType,
                        string columnName,
                        byte margin = 3,
                        byte willWantItemCount = 10,
                        Request searchRequest = null,
                        System.Action insertAction = null,
                        Request insertRequest = null,
                        System.Type insertPageType = null,
                        bool isModalInsertPageType = false,
                        bool isDialogInsertPageType = false,
                        DialogTexts insertDialogTexts = null,
                        bool insertToolBarVisible = false,
                        System.Action deleteAction = null,
                        Request deleteRequest = null,
                        DialogTexts deleteDialogTexts = null,
                        string deleteQuestionWillDisplayProperty = "",
                        bool deleteToolBarVisible = false,
                        System.Action updateAction = null,
                        Request updateRequest = null,
                        System.Type updatePageType = null,
                        bool isModalUpdatePageType = false,
                        bool isDialogUpdatePageType = false,
                        DialogTexts updateDialogTexts = null,
                        string updateWillDisplayProperty = "",
                        bool updateToolBarVisible = false,
                        System.Type detailPageType = null,
                        bool isModalDetailPageType = false,
                        bool isSelectedGoDetailPage = false,
                        bool isSelectableListViewItem = true,
                        bool isVisibleListViewHeader = false,
                        string listViewHeader = null,
                        bool isVisibleListViewFooter = false,
                        string listViewFooter = null,
                        ListViewCachingStrategy cachingStrategy = ListViewCachingStrategy.RetainElement,
                        bool isHasUnevenRows = true,
                        string searchColumnName = "",
                        string activityIndicatorText = "")
        {
            Title = title;

            ItemType = itemType;

            SpecificForProject.newObservableCollection(ref items, itemType);
            SpecificForProject.newObservableCollection(ref searchItems, itemType);

            postman = new Postman();
            postman.server = server;

            ListRequest = listRequest;
            WillWantItemCount = willWantItemCount;
            ListViewDataTemplate = dataTemplate;
            CachingStrategy = cachingStrategy;

            SearchColumnName = searchColumnName;
            ColumnName = columnName;
            // The byte widens to double and becomes an even margin on all four sides, for example
            // 3 gives 3,3,3,3.
            MainLayoutMargin = (Thickness)margin;

            // Only a given search request turns on the search bar; otherwise init adds no search
            // row.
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

            ActivityIndicatorText = Language.Res.PleaseWait;
            IsSelectableListViewItem = isSelectableListViewItem;

            IsVisibleListViewHeader = isVisibleListViewHeader;
            IsVisibleListViewFooter = isVisibleListViewFooter;
            ListViewHeader = listViewHeader;
            ListViewFooter = listViewFooter;

            IsHasUnevenRows = isHasUnevenRows;

            // init must come after every assignment above, because it reads the toolbar flags,
            // template, caching strategy and header and footer. firstLoadItems is async void, so
            // the constructor returns before the first reply arrives.
            init();
            firstLoadItems();
        }

        /// <summary>
        /// Each text change empties searchItems first. Text of two or fewer characters after
        /// trimming leading spaces rebinds the paged list; for example, "  ab" trims to "ab" and
        /// goes back to items. Longer text binds searchItems and sends SearchRequest with the text
        /// wrapped in percent signs, so "abc" is sent as "%abc%". Only leading spaces are trimmed,
        /// so "ab " has length 3 and does search.
        /// </summary>
        async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (searchItems != null)
                {
                    SpecificForProject.clearObservableCollection(ref searchItems, ItemType);
                }
                else
                {
                    SpecificForProject.newObservableCollection(ref searchItems, ItemType);
                }
                string partialName = string.Empty;
                if (e.NewTextValue != null) { partialName = e.NewTextValue.TrimStart(); }
                if (partialName.Length <= 2)
                {
                    IsSearch = false;
                    SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);
                }
                else
                {
                    IsSearch = true;
                    //在進行搜尋的同時會一直顯示loding中
                    IsPost = true;
                    SpecificForProject.setListViewItemsSourceObservableCollection(searchItems, ItemType, listView);
                    Request searchRequest = SearchRequest;
                    searchRequest.Container["PartialName"] = string.Format("%{0}%", partialName);
                    // For example, typing "abcd" then "abcde" gives searches 1 and 2; when the
                    // reply to search 1 arrives, searchCount is already 2, so it returns without
                    // filling the list.
                    int search = ++searchCount;
                    Response response = await postman.sendPackage(searchRequest);
                    // A reply to an earlier keystroke is dropped once a newer search has started;
                    // the newer one fills the list and ends IsPost.
                    if (search != searchCount)
                        return;
                    SpecificForProject.fillItemsObservableCollection(response, ref searchItems, ItemType);
                    IsPost = false;
                }
            }
            catch
            {
                // Resetting IsPost here stops the indicator; otherwise loadItems would stay
                // blocked for good.
                IsPost = false;
            }
        }

        /// <summary>
        /// Every tap runs each configured action in the order insert, update, delete. It then opens
        /// the detail page if configured, and finally clears the selection for non-selectable
        /// lists.
        /// </summary>
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (e == null) return;

                if (InsertAction != null) { InsertAction(); }
                if (UpdateAction != null) { UpdateAction(); }
                if (DeleteAction != null) { DeleteAction(); }

                if (IsSelectedGoDetailPage && DetailPageType != null)
                {
                    // The async delegate inside goDetail runs synchronously up to its first await,
                    // so the detail page is created from listView.SelectedItem before the
                    // selection is cleared below.
                    goDetail();
                }

                if (!IsSelectableListViewItem)
                {
                    listView.SelectedItem = null;
                }
            }
            catch
            {
            }
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // Goes on only if a post is running or items already holds something, so an empty
                // list with nothing in flight never starts paging here.
                if (!(IsPost || SpecificForProject.countObservableCollection(items, ItemType) != 0)) return;

                // The appearing row is compared with the item this helper picks from items; a
                // match fetches the next page, and loadItems itself skips the request if IsPost is
                // already set.
                var item = SpecificForProject.getItemWithItemIndexFromObservableCollection(items, ItemType);
                if (item != null && e.Item.Equals(item))
                {
                    loadItems();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds an outer grid holding an inner grid of search bar, list and indicator rows, plus
        /// a loading grid in the same cell. It returns false if any step throws, in which case
        /// Content may never be set.
        /// </summary>
        public bool init()
        {
            bool isInit = false;
            // Starts at -1 so the first ++rowNO gives row 0. With a search bar, the list lands in
            // row 1 and the indicator in row 2; without one, the list is row 0 and the indicator
            // row 1.
            sbyte rowNO = -1;

            try
            {
                if (InsertToolBarVisible) { insertToolbarItem(); }
                if (DeleteToolBarVisible) { deleteToolbarItem(); }
                if (UpdateToolBarVisible) { updateToolbarItem(); }

                Grid mainLayout = new Grid() { Margin = MainLayoutMargin };
                Grid insideLayout =
                    new Grid()
                    {
                        BindingContext = this
                    };
                // With this page as the binding context, the inner grid follows IsBusy through
                // ConverterBoolReverse, so it is the loading grid that shows during the first
                // load.
                insideLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy", converter: new ConverterBoolReverse());

                insideLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                if (IsSearchBarVisible)
                {
                    RowDefinition searchRow = new RowDefinition() { Height = 40 };
                    insideLayout.RowDefinitions.Add(searchRow);
                    SearchBar tempSearchBar = new SearchBar();
                    tempSearchBar.TextChanged += SearchBar_TextChanged;
                    insideLayout.Children.Add(tempSearchBar, 0, ++rowNO);
                }


                listView = new
                    ListView(CachingStrategy)
                    {
                        HasUnevenRows = IsHasUnevenRows,
                        Header = ListViewHeader,
                        Footer = ListViewFooter,
                        ItemTemplate = ListViewDataTemplate
                    };

                listView.ItemTapped += ListView_ItemTapped;
                // items is bound before any data arrives; firstLoadItems fills the same collection
                // afterwards.
                SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);
                listView.ItemAppearing += ListView_ItemAppearing;

                RowDefinition listViewRow = new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) };
                insideLayout.RowDefinitions.Add(listViewRow);
                insideLayout.Children.Add(listView, 0, ++rowNO);

                BaseActivityIndicator baseActivityIndicator = new BaseActivityIndicator()
                {
                    BindingContext = this
                };
                baseActivityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsPost");
                RowDefinition activityRow = new RowDefinition() { Height = baseActivityIndicator.RowHeight };
                insideLayout.RowDefinitions.Add(activityRow);
                insideLayout.Children.Add(baseActivityIndicator, 0, ++rowNO);

                mainLayout.Children.Add(insideLayout);

                // Added after insideLayout in the same cell, so it is drawn on top of the list
                // while IsBusy is true.
                mainLayout.Children.Add(LoadingGrid.createLoadingGrid(this, "IsBusy", ActivityIndicatorText));
                Content = mainLayout;

                isInit = true;
            }
            catch
            {
                isInit = false;
            }

            return isInit;
        }

        //primary constructure會共同呼叫些方法
        public async void firstLoadItems()
        {
            try
            {
                //尚在執行了讀入初始資料流程則先專出loding畫面
                IsBusy = true;
                //初始化貼出要求
                Request listRequest = ListRequest;
                listRequest.Container["Offset"] = 0;
                listRequest.Container["Count"] = WillWantItemCount;
                Response response = await postman.sendPackage(listRequest);
                //確認所回傳的項目是否為最後一個項目，是則禁止後面要求項目的動作
                if (response.AffectedRows < WillWantItemCount)
                {
                    IsNotLastItemArrive = false;
                }
                SpecificForProject.fillItemsObservableCollection(response, ref items, ItemType);
                //讀取完初始資料所以隱藏loding畫面
                IsBusy = false;
            }
            catch
            {
                // A failed first load, such as no reply, still shows the list.
                IsBusy = false;
            }
        }

        async void loadItems()
        {
            try
            {
                // While a page or a search is on its way, no second request goes out for the same
                // offset.
                if (IsNotLastItemArrive && !IsPost)
                {
                    //使用IsPost重要且特別的原因為IsBusy被使用於第一次讀取原始畫面資料的時候
                    IsPost = true;
                    //貼送出讀取下一項Item的請求
                    Request listRequest = ListRequest;
                    // The offset is the number of rows already held, so with 20 loaded and
                    // WillWantItemCount 10, rows 20 to 29 are requested.
                    listRequest.Container["Offset"] = SpecificForProject.countObservableCollection(items, ItemType);
                    listRequest.Container["Count"] = WillWantItemCount;
                    Response response = await postman.sendPackage(listRequest);
                    //確認所回傳的項目是否為最後一個項目，是則禁止後面要求項目的動作
                    if (response.AffectedRows < WillWantItemCount)
                    {
                        IsNotLastItemArrive = false;
                    }
                    SpecificForProject.fillItemsObservableCollection(response, ref items, ItemType);
                    IsPost = false;
                }
            }
            catch
            {
                IsPost = false;
            }
        }

        /// <summary>
        /// Setting ItemsSource to null first makes the rebind a real change even when the same
        /// collection is bound again. The collection is then chosen by IsSearch.
        /// </summary>
        public void Refresh()
        {
            try
            {
                listView.ItemsSource = null;
                if (IsSearch)
                {
                    SpecificForProject.setListViewItemsSourceObservableCollection(searchItems, ItemType, listView);
                }
                else
                {
                    SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empties only items; searchItems and IsNotLastItemArrive are left as they are.
        /// </summary>
        public void ItemsClear()
        {
            try
            {
                if (items != null)
                {
                    SpecificForProject.clearObservableCollection(ref items, ItemType);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// On Android the entry has a text label; elsewhere it shows only the icon. The action
        /// captures IsModalInsertPage, IsDialogInsertPageType and InsertPageType as they are when
        /// init runs, so later changes to those properties do not reach the button.
        /// </summary>
        void insertToolbarItem()
        {
            try
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    ToolbarItems.Add(new ToolbarItem(Language.Res.New, "addx.png", getActionOpenAsyncInsertPage(IsModalInsertPage, IsDialogInsertPageType, InsertPageType), ToolbarItemOrder.Secondary, 0));
                }
                else
                {
                    ToolbarItems.Add(new ToolbarItem("", "addx.png", getActionOpenAsyncInsertPage(IsModalInsertPage, IsDialogInsertPageType, InsertPageType), ToolbarItemOrder.Secondary, 0));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Without a dialog, cp is created with no arguments, except for Announcement items when
        /// not modal, which get a single null argument. With a dialog, a SimpleInsertDialog popup
        /// receives items even while a search is shown. Any failure, such as a null cp, is
        /// swallowed.
        /// </summary>
        System.Action getActionOpenAsyncInsertPage(bool modalValue, bool IsDialog, System.Type cp)
        {
            return async delegate
            {
                try
                {
                    if (!IsDialog)
                    {
                        if (modalValue)
                        {
                            await Navigation.PushModalAsync((ContentPage)System.Activator.CreateInstance(cp));
                        }
                        else if (ItemType == typeof(GalnoNor.Core.Announcement))
                        {
                            await Navigation.PushAsync((ContentPage)System.Activator.CreateInstance(cp, new object[] { null }));
                        }
                        else
                        {
                            await Navigation.PushAsync((ContentPage)System.Activator.CreateInstance(cp));
                        }
                    }
                    else
                    {
                        SimpleInsertDialog popup = new SimpleInsertDialog(this, postman.server, InsertRequest, ColumnName, InsertDialogTexts, items, ItemType);
                        await Navigation.PushPopupAsync(popup);
                    }
                }
                catch
                {
                }
            };
        }

        void deleteToolbarItem()
        {
            try
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    ToolbarItems.Add(new ToolbarItem(Language.Res.Delete, "deletex.png", getActionOpenAsyncDeletePage(), ToolbarItemOrder.Secondary, 0));
                }
                else
                {
                    ToolbarItems.Add(new ToolbarItem("", "deletex.png", getActionOpenAsyncDeletePage(), ToolbarItemOrder.Secondary, 0));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts only when a row is selected. It passes searchItems while searching, so the dialog
        /// works on the collection that is on screen.
        /// </summary>
        System.Action getActionOpenAsyncDeletePage()
        {
            return async delegate
            {
                try
                {
                    if (listView.SelectedItem != null)
                    {
                        SimpleDeleteDialog popup = new SimpleDeleteDialog(this, postman.server, DeleteRequest, DeleteDialogTexts, listView, IsSearch ? searchItems : items, ItemType, DeleteQuestionWillDisplayProperty);
                        await Navigation.PushPopupAsync(popup);
                    }
                }
                catch
                {
                }
            };
        }

        void goDetail()
        {
            try
            {
                getActionOpenAsyncDetailPage(IsModalDetailPage, DetailPageType)();
            }
            catch
            {
            }
        }

        /// <summary>
        /// cp must have a constructor taking the selected item; SelectedItem is read each time the
        /// delegate runs, not when it is built.
        /// </summary>
        System.Action getActionOpenAsyncDetailPage(bool modalValue, System.Type cp)
        {
            return async delegate
            {
                try
                {
                    if (modalValue)
                    {
                        await Navigation.PushModalAsync((ContentPage)System.Activator.CreateInstance(cp, listView.SelectedItem));
                    }
                    else
                    {
                        await Navigation.PushAsync((ContentPage)System.Activator.CreateInstance(cp, listView.SelectedItem));
                    }
                }
                catch
                {
                }
            };
        }

        /// <summary>
        /// As with insert, the modal, dialog and page type values are fixed into the action when
        /// init runs.
        /// </summary>
        void updateToolbarItem()
        {
            try
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    ToolbarItems.Add(new ToolbarItem(Language.Res.Edit, "updatex.png", getActionOpenAsyncUpdatePage(IsModalUpdatePage, IsDialogUpdatePageType, UpdatePageType), ToolbarItemOrder.Secondary, 0));
                }
                else
                {
                    ToolbarItems.Add(new ToolbarItem("", "updatex.png", getActionOpenAsyncUpdatePage(IsModalUpdatePage, IsDialogUpdatePageType, UpdatePageType), ToolbarItemOrder.Secondary, 0));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Needs a selected row. A page type receives the selected item in its constructor, while
        /// the dialog path gives SimpleUpdateDialog the selected item itself together with
        /// UpdateRequest and ColumnName.
        /// </summary>
        System.Action getActionOpenAsyncUpdatePage(bool modalValue, bool IsDialog, System.Type cp)
        {
            return async delegate
            {
                try
                {
                    if (listView.SelectedItem != null)
                    {
                        if (!IsDialog)
                        {
                            if (modalValue)
                            {
                                await Navigation.PushModalAsync((ContentPage)System.Activator.CreateInstance(cp, listView.SelectedItem));
                            }
                            else
                            {
                                await Navigation.PushAsync((ContentPage)System.Activator.CreateInstance(cp, listView.SelectedItem));
                            }
                        }
                        else
                        {
                            object newObject = listView.SelectedItem;
                            SimpleUpdateDialog popup = new SimpleUpdateDialog(this, postman.server, UpdateRequest, ColumnName, UpdateDialogTexts, newObject, ItemType, UpdateWillDisplayProperty);
                            await Navigation.PushPopupAsync(popup);
                        }
                    }
                }
                catch
                {
                }
            };
        }
    }
}
