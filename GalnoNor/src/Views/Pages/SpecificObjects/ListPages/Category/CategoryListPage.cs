/*
 * Shows a server-backed category list that fetches rows in pages, searches as the user types, and
 * opens insert, sub-insert, update, delete and detail views from toolbar items or taps. The
 * constructor copies its settings into properties, builds the layout in init, then starts
 * firstLoadItems. init must run after the settings are copied, because it reads them to choose
 * toolbar items, rows and list options. Paging and searching share the items and searchItems
 * caches and one Postman, and IsBusy and IsPost drive the two loading indicators. Paging runs from
 * ListView_ItemAppearing into loadItems, and IsPost keeps those requests from overlapping.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using GalnoNor.NewControls;
using GalnoNor.Core;
using GalnoNor.Data;

using GalnoNor.Language;
#endregion

namespace GalnoNor.Views.Pages.SpecificObjects.ListPages.Category
{
	/// <summary>
	/// Holds two caches, both created through SpecificForProject as observable collections of
	/// ItemType: items for the paged full list and searchItems for search results. The list view
	/// shows one of them at a time, chosen by IsSearch. Both are typed as object, so every read,
	/// fill or clear goes through a SpecificForProject helper that is given ItemType.
	/// </summary>
	public class CategoryListPage : BaseContentPage
    {

        #region Variables
        /// <summary>
        /// Postman - get data from server
        /// </summary>
        Postman postman;
        public enum ListDirection : byte { Up, Down };
        /// <summary>
        /// İtems for page
        /// cache
        /// </summary>
        /// 
        public object items;
        /// <summary>
        /// Search items
        /// Cache
        /// </summary>
        /// 
        object searchItems;
        /// <summary>
        /// Counts the searches started, so only the newest one fills searchItems.
        /// </summary>
        int searchCount;
        /// <summary>
        /// List View
        /// </summary>
        public ListView listView;

        #endregion

        #region Constructures
        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="title"></param>
        /// <param name="server"></param>
        /// <param name="listRequest"></param>
        /// <param name="dataTemplate"></param>
        /// <param name="itemType"></param>
        /// <param name="columnName"></param>
        /// <param name="margin"></param>
        /// <param name="willWantItemCount"></param>
        /// <param name="searchRequest"></param>
        /// <param name="searchColumnName"></param>
        /// <param name="insertAction"></param>
        /// <param name="insertRequest"></param>
        /// <param name="insertPageType"></param>
        /// <param name="isModalInsertPageType"></param>
        /// <param name="isDialogInsertPageType"></param>
        /// <param name="insertDialogTexts"></param>
        /// <param name="insertToolBarVisible"></param>
        /// <param name="deleteAction"></param>
        /// <param name="deleteRequest"></param>
        /// <param name="deleteDialogTexts"></param>
        /// <param name="deleteQuestionWillDisplayProperty"></param>
        /// <param name="deleteToolBarVisible"></param>
        /// <param name="updateAction"></param>
        /// <param name="updateRequest"></param>
        /// <param name="updatePageType"></param>
        /// <param name="isModalUpdatePageType"></param>
        /// <param name="isDialogUpdatePageType"></param>
        /// <param name="updateDialogTexts"></param>
        /// <param name="updateWillDisplayProperty"></param>
        /// <param name="updateToolBarVisible"></param>
        /// <param name="detailPageType"></param>
        /// <param name="isModalDetailPageType"></param>
        /// <param name="isSelectedGoDetailPage"></param>
        /// <param name="isSelectableListViewItem"></param>
        /// <param name="isVisibleListViewHeader"></param>
        /// <param name="listViewHeader"></param>
        /// <param name="isVisibleListViewFooter"></param>
        /// <param name="listViewFooter"></param>
        /// <param name="cachingStrategy"></param>
        /// <param name="isHasUnevenRows"></param>
        /// <param name="activityIndicatorText"></param>
        public CategoryListPage(string title, ServerInfo server,
                                Request listRequest,
                                DataTemplate dataTemplate,
                                Type itemType,
                                string columnName, byte margin = 3, byte willWantItemCount = 100,
                                Request searchRequest = null, 
                                Action insertAction = null, Request insertRequest = null, Type insertPageType = null, bool isModalInsertPageType = false, 
                                bool isDialogInsertPageType = false, DialogTexts insertDialogTexts = null, bool insertToolBarVisible = false, 
                                Action deleteAction = null, Request deleteRequest = null, DialogTexts deleteDialogTexts = null, string deleteQuestionWillDisplayProperty = "", 
                                bool deleteToolBarVisible = false, Action updateAction = null, Request updateRequest = null, Type updatePageType = null, 
                                bool isModalUpdatePageType = false, bool isDialogUpdatePageType = false, DialogTexts updateDialogTexts = null, string updateWillDisplayProperty = "", 
                                bool updateToolBarVisible = false, Type detailPageType = null, 
                                bool isModalDetailPageType = false, bool isSelectedGoDetailPage = false, bool isSelectableListViewItem = true, 
                                bool isVisibleListViewHeader = false, string listViewHeader = null, bool isVisibleListViewFooter = false, 
                                string listViewFooter = null, ListViewCachingStrategy cachingStrategy = ListViewCachingStrategy.RetainElement, bool isHasUnevenRows = true, string searchColumnName = "", string activityIndicatorText = "")
		{
            //Sets
            Title = title;
            // ItemType is set first because the two collection helpers below, and every later
            // helper call, need it to build and handle the typed collections.
            ItemType = itemType;
            // Creating items here, before init, gives init a collection to bind the list view to;
            // firstLoadItems then fills it through a ref parameter.
            SpecificForProject.newObservableCollection(ref items, itemType);
            SpecificForProject.newObservableCollection(ref searchItems, itemType);
            //Init Postman
            postman = new Postman();
            // The dialogs opened from the toolbar receive this server through postman.server, so
            // it has to be set before any of them can open.
            postman.server = server;
            //Set variables
            ListRequest = listRequest;
            // WillWantItemCount is the page size sent as Count on every list request; as a byte it
            // lies between 0 and 255, with 100 as the default.
            WillWantItemCount = willWantItemCount;
            ListViewDataTemplate = dataTemplate;
            CachingStrategy = cachingStrategy;
            SearchColumnName = searchColumnName;           
            ColumnName = columnName;
            // The margin byte becomes a uniform Thickness, so the default 3 puts 3 units on every
            // side of the main grid.
            MainLayoutMargin = new Thickness(margin);
            //Search Page set
            if (searchRequest != null)
            {
                // The search bar is only built, and SearchBar_TextChanged only wired, when a
                // search request is given here, so the search handler only runs on pages that
                // received a SearchRequest.
                SearchRequest = searchRequest;
                IsSearchBarVisible = true;
            }
            //Insert Page set
            InsertAction = insertAction;
            InsertRequest = insertRequest;
            InsertPageType = insertPageType;
            IsModalInsertPage = isModalInsertPageType;
            IsDialogInsertPageType = isDialogInsertPageType;
            InsertDialogTexts = insertDialogTexts;
            InsertToolBarVisible = insertToolBarVisible;
            //Delete Page set
            DeleteAction = deleteAction;
            DeleteRequest = deleteRequest;
            DeleteDialogTexts = deleteDialogTexts;
            DeleteQuestionWillDisplayProperty = deleteQuestionWillDisplayProperty;
            DeleteToolBarVisible = deleteToolBarVisible;
            //Update Page set
            UpdateAction = updateAction;
            UpdateRequest = updateRequest;
            UpdatePageType = updatePageType;
            IsModalUpdatePage = isModalUpdatePageType;
            IsDialogUpdatePageType = isDialogUpdatePageType;
            UpdateDialogTexts = updateDialogTexts;
            UpdateWillDisplayProperty = updateWillDisplayProperty;
            UpdateToolBarVisible = updateToolBarVisible;
            //Detail Page and other set
            DetailPageType = detailPageType;
            IsModalDetailPage = isModalDetailPageType;         
            IsSelectedGoDetailPage = isSelectedGoDetailPage;                      
            ActivityIndicatorText = Res.PleaseWait;           
            IsSelectableListViewItem = isSelectableListViewItem;           
            IsVisibleListViewHeader = isVisibleListViewHeader;
            IsVisibleListViewFooter = isVisibleListViewFooter;
            ListViewHeader = listViewHeader;
            ListViewFooter = listViewFooter;
            IsHasUnevenRows = isHasUnevenRows;

            //Init 
            init();      
            //First Load Data
            firstLoadItems();
		}
        #endregion

        #region Events
        /// <summary>
        /// When text changed, search item or return full list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Clear old items
            try
            {
            // Each keystroke empties searchItems before doing anything else, so results for an
            // earlier text never stay on screen; if the collection is null it is made again.
            if (searchItems != null)
            {
                SpecificForProject.clearObservableCollection(ref searchItems,ItemType);
            }
            else
            {
                SpecificForProject.newObservableCollection(ref searchItems, ItemType);
            }

            // A null new text counts as empty, and only leading spaces are trimmed: "  ab "
            // becomes "ab ", which has length 3 and therefore searches.
            string _text = string.Empty;
            if (e.NewTextValue != null)
            {
                //sabit text olarak "" değer atıyoruz eğer boş textimiz yoksa.
                _text = e.NewTextValue.TrimStart();
            }
            //tıkanmayı engellemek için 3lü grup arıyoruz
            if (_text.Length <= 2)
            {
                // Two characters or fewer leave search mode and show the full items list again, so
                // "ab" shows items and "abc" searches. Clearing IsSearch also makes Refresh and
                // the delete dialog work on items instead of searchItems.
                IsSearch = false;                
                SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);
                return;
            }
            // Search mode is entered before the request is sent. IsPost starts the row indicator
            // and blocks paging in ListView_ItemAppearing, and the list switches to the
            // just-emptied searchItems so that results appear as they are filled.
            IsSearch = true;
            IsPost = true;
            SpecificForProject.setListViewItemsSourceObservableCollection(searchItems, ItemType, listView);
            Request _searchRequest = SearchRequest;
            // The trimmed text is wrapped in percent signs and written to the request's
            // PartialName entry, so the input "abc" sends "%abc%".
            _searchRequest.Container["PartialName"] = string.Format("%{0}%", _text);

            // Each search takes a new number from searchCount before awaiting, so the check after
            // the await can tell whether a later keystroke has started another search.
            int search = ++searchCount;
            //Set items
            var _response = await postman.sendPackage(_searchRequest);
                // A reply to an earlier text is dropped once a newer search has started; the
                // newer one fills the list and ends IsPost.
                if (search != searchCount)
                    return;
                // Only the newest reply gets this far; its rows go into searchItems, which the
                // list is already showing.
                SpecificForProject.fillItemsObservableCollection(_response, ref searchItems, ItemType);
                IsPost = false; 
            }
            catch
            {
                IsPost = false;
            }
        }

        /// <summary>
        /// When clicked item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The steps run in a fixed order: the insert, update and delete actions, then the
            // detail page, then deselection. An exception in any step is swallowed and skips the
            // steps after it.
            try
            {
                // goDetail reads listView.SelectedItem before its first await, so it gets the
                // tapped row before the deselection at the end can clear it.
                if (e == null) return; // has been set to null, do not 'process' tapped event
			
			    //Inserting    
                if(InsertAction != null)
                    InsertAction();
                //Updating
                if (UpdateAction != null)
                    UpdateAction();
                //Deleting
                if (DeleteAction != null)
                    DeleteAction();
                //Go Detail
                if(IsSelectedGoDetailPage && DetailPageType != null)
                    goDetail();    
			    //Deselect Item
                if (!IsSelectableListViewItem)
                    listView.SelectedItem = null;
            }
            catch { }                 
        }

        /// <summary>
        /// When selected item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        /// <summary>
        /// The last item of the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging is driven by rows becoming visible rather than by a scroll position.
            try
            {
                // Paging waits while IsPost is true, so only one page request is in flight at a
                // time. It also waits while items is empty, which covers the first load, because
                // firstLoadItems sets IsBusy and not IsPost.
                if (IsPost || SpecificForProject.countObservableCollection(items,ItemType)==0) return;
		
                var _item = SpecificForProject.getItemWithItemIndexFromObservableCollection(items, ItemType);

                // A new page is requested only when the appearing row equals the item this helper
                // returns from items. This comparison is made against items even while searchItems
                // is being shown.
                if (_item != null && (e.Item).Equals(_item))
                {
                    loadItems();
                }
            }
            catch { }
        }
        #endregion

        #region Functions
        /// <summary>
        /// İnit page
        /// </summary>
        /// <returns>check</returns>
        public bool init()
        {
            // The return value reports whether the whole layout was built; the constructor does
            // not read it.
            bool _check = false;

            try
            {
                //Insert
		        if (InsertToolBarVisible==true)
		        {
				    // The insert flag adds two toolbar items, one for a new category and one for a
				    // subcategory, and both use InsertPageType and the insert dialog settings.
				    insertToolbarItem();
                    subinsertToolbarItem();
		        }
			    //Delete
			    if (DeleteToolBarVisible==true)
				    deleteToolbarItem();
                //Update
			    if (UpdateToolBarVisible==true)
				    updateToolbarItem();

                //init grid
                #region main grid content
                Grid mainGridLayout = new Grid();
                mainGridLayout.Margin = MainLayoutMargin;

                Grid _content = new Grid();
                _content.BindingContext = this;
                // The content grid's visibility follows IsBusy through ConverterBoolReverse, and
                // the loading grid added below follows the same IsBusy, so both change together
                // when firstLoadItems sets and clears it.
                _content.SetBinding(Grid.IsVisibleProperty, "IsBusy", BindingMode.Default, new ConverterBoolReverse());
                _content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // _rowCount starts at -1 and is pre-incremented for each child, so rows are
                // numbered from 0 in the order they are added. With a search bar, the bar is row
                // 0, the list row 1 and the indicator row 2; without one, the list is row 0 and
                // the indicator row 1.
                sbyte _rowCount = -1;

                if (IsSearchBarVisible)
                {
                    // The search bar gets a fixed row 40 units high above the list.
                    _content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                    SearchBar _searchBar = new SearchBar();
                    _searchBar.TextChanged += SearchBar_TextChanged;
                    _content.Children.Add(_searchBar, 0, ++_rowCount);
                }

                // A ListView's caching strategy can only be given through its constructor, so
                // CachingStrategy has to be set before init runs.
                listView = new ListView(CachingStrategy);
                listView.ItemTapped += ListView_ItemTapped;
                listView.HasUnevenRows = IsHasUnevenRows;
                listView.Header = ListViewHeader;
                listView.Footer = ListViewFooter;              
                listView.ItemTemplate = ListViewDataTemplate;

                // The list starts bound to items while that collection is still empty;
                // firstLoadItems fills it afterward.
                SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView);
                listView.ItemAppearing += ListView_ItemAppearing;

                // The star row gives the list all the height left over after the fixed search and
                // indicator rows.
                RowDefinition _r1 = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
                _content.RowDefinitions.Add(_r1);
                _content.Children.Add(listView, 0, ++_rowCount);

                BaseActivityIndicator _actInd = new BaseActivityIndicator();
                _actInd.BindingContext = this;
                // This indicator under the list follows IsPost. It spins during searches and page
                // loads, but not during the first load, which uses IsBusy instead.
                _actInd.SetBinding(ActivityIndicator.IsRunningProperty, "IsPost", BindingMode.Default);
                RowDefinition _actIndRow = new RowDefinition { Height = new GridLength(_actInd.RowHeight) };
                _content.RowDefinitions.Add(_actIndRow);
                _content.Children.Add(_actInd, 0, ++_rowCount);
                #endregion

                mainGridLayout.Children.Add(_content);
                // The loading grid goes into the same cell of mainGridLayout after the content, so
                // it lies over the content. It binds to IsBusy and shows ActivityIndicatorText.
                mainGridLayout.Children.Add(LoadingGrid.createLoadingGrid(this, "IsBusy", ActivityIndicatorText));
                
                // Content is assigned last, so a failure anywhere above leaves the page without
                // this layout, though toolbar items added earlier remain.
                Content = mainGridLayout;

                _check = true;
            }
            catch
            {
                _check = false;
            }

            return _check;
        }

        /// <summary>
        /// Fill Cache 
        /// </summary>
        public async void firstLoadItems()
        {
            // Called once from the constructor. Being async void, it hands control back to the
            // constructor at the first await, and the rows arrive later.
            try
            {
                // IsBusy, not IsPost, marks this load, so the whole page shows the loading grid
                // instead of the small row indicator.
                IsBusy = true;
                Request _listRequest = ListRequest;
                // Offset 0 with Count WillWantItemCount asks for the first page; with the default
                // settings the request carries Offset 0 and Count 100.
                _listRequest.Container["Offset"] = 0;
                _listRequest.Container["Count"] = WillWantItemCount;              
              
                //Send Response
                var _listResponse = await postman.sendPackage(_listRequest);

                // A short page means the server has no more rows. If 100 were asked for and 40
                // came back, IsNotLastItemArrive turns false and loadItems sends nothing more.
                if (_listResponse.AffectedRows < WillWantItemCount)
                    IsNotLastItemArrive = false;
                //Set items
                SpecificForProject.fillItemsObservableCollectionForCategory(_listResponse, ref items);

                IsBusy = false;
            }
            catch
            {
                // A failed first load, such as no reply, still shows the list.
                IsBusy = false;
            }
          
        }

        /// <summary>
        /// Fill Cache load items
        /// </summary>
        private async void loadItems()
        {
            // Appends the next page to items when ListView_ItemAppearing matches the tracked row,
            // and does nothing once IsNotLastItemArrive is false.
            try
            {
                //load items here
                if (IsNotLastItemArrive)
            {
                // IsPost is raised before the await so that a second appearing row cannot start an
                // overlapping request.
                IsPost = true;
                Request _listRequest = ListRequest;
                // The offset is the number of rows already cached: after two full pages of 100 it
                // is 200, while Count stays 100.
                _listRequest.Container["Offset"] = SpecificForProject.countObservableCollection(items, ItemType);
                _listRequest.Container["Count"] = WillWantItemCount;
                
                //Send Response
                var _listResponse = await postman.sendPackage(_listRequest);
                
                // As in firstLoadItems, fewer rows than asked for ends paging. This class only
                // ever sets the flag to false.
                if (_listResponse.AffectedRows < WillWantItemCount)
                    IsNotLastItemArrive = false;
                //Set items
                SpecificForProject.fillItemsObservableCollectionForCategory(_listResponse, ref items);
                IsPost = false;
            }
            }
            catch
            {
                // A failed page lets the next appearing row ask again.
                IsPost = false;
            }
        }

        /// <summary>
        /// Refresh list
        /// </summary>
        /// 
        public void Refresh()
        {
            // Rebinds the list to whichever cache IsSearch selects. ItemsSource is set to null
            // first, so the assignment below is a real change even when the same collection is set
            // back.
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
            catch { }
        }

        /// <summary>
        /// Clear Items
        /// </summary>
        /// 
        public void ItemsClear()
        {
            try
            {
                // Empties only items. searchItems and IsNotLastItemArrive are left as they are, so
                // paging stays stopped if the last page had already arrived.
                if (items != null)
                {
                    SpecificForProject.clearObservableCollection(ref items, ItemType);
                }
            }
            catch { }
        }
        #endregion

        #region toolbar methods
        /// <summary>
        /// Insert page
        /// </summary>
        void insertToolbarItem()
        {
            try
            {
            // On Android the item gets a text label with its icon; on other platforms it shows
            // only the icon with empty text. Every toolbar item this class adds uses the Secondary
            // order with priority 0.
            if (Device.OS==TargetPlatform.Android)
                ToolbarItems.Add(new ToolbarItem(Res.NewCategory, "addx.png", getActionOpenAsyncInsertPage(IsModalInsertPage, IsDialogInsertPageType, InsertPageType), ToolbarItemOrder.Secondary, 0)); 
            else
                ToolbarItems.Add(new ToolbarItem("", "addx.png", getActionOpenAsyncInsertPage(IsModalInsertPage, IsDialogInsertPageType, InsertPageType), ToolbarItemOrder.Secondary, 0));
            }
            catch { }
        }
        /// <summary>
        /// Builds the insert handler once, when the toolbar is made, and captures the modal flag,
        /// dialog flag and page type at that moment. InsertRequest, ColumnName, InsertDialogTexts
        /// and items are read later, at tap time.
        /// </summary>
        private Action getActionOpenAsyncInsertPage(bool modalValue, bool IsDialog, Type cp)
        {
            return async () =>
            {
                try
                {
                    if (!IsDialog)
                    {
                        // The page type is created through its parameterless constructor and cast
                        // to ContentPage. A null type, or one without such a constructor, throws,
                        // and the catch turns the tap into a no-op.
                        if (modalValue)
                            await Navigation.PushModalAsync((ContentPage)Activator.CreateInstance(cp));
                        else
                            await Navigation.PushAsync((ContentPage)Activator.CreateInstance(cp));
                    }
                    else
                    {
                        // The dialog receives this page, the server, the insert request, the
                        // column name, the texts and the items cache, never searchItems, even
                        // while a search is on screen.
                        CategorySimpleInsertDialog _categorySimpleDialog = new CategorySimpleInsertDialog(this, postman.server, InsertRequest, ColumnName, InsertDialogTexts, items, ItemType);
                        await Navigation.PushPopupAsync(_categorySimpleDialog);
                    }
                }
                catch { }
            };
        }

        void subinsertToolbarItem()
        {
            try
            {
                // Same label rule as the insert item, with its own text and icon but the same
                // insert page type and flags.
                if (Device.OS == TargetPlatform.Android)
                    ToolbarItems.Add(new ToolbarItem(Res.AddSubCategory, "subaddx.png", getActionOpenAsyncSubInsertPage(IsModalInsertPage, IsDialogInsertPageType, InsertPageType), ToolbarItemOrder.Secondary, 0));
                else
                    ToolbarItems.Add(new ToolbarItem("", "subaddx.png", getActionOpenAsyncSubInsertPage(IsModalInsertPage, IsDialogInsertPageType, InsertPageType), ToolbarItemOrder.Secondary, 0));
            }
            catch { }
        }
        /// <summary>
        /// The non-dialog path opens InsertPageType exactly as the plain insert item does, without
        /// checking the selection.
        /// </summary>
        private Action getActionOpenAsyncSubInsertPage(bool modalValue, bool IsDialog, Type cp)
        {
            return async () =>
            {
                try
                {
                    if (!IsDialog)
                    {
                        if (modalValue)
                            await Navigation.PushModalAsync((ContentPage)Activator.CreateInstance(cp));
                        else
                            await Navigation.PushAsync((ContentPage)Activator.CreateInstance(cp));
                    }
                    else
                    {
                        // The sub-insert dialog opens only when a row is selected and that row,
                        // cast to Core.Category, has _Parent equal to 0; otherwise the tap does
                        // nothing. A selected item of another type fails the cast, and the catch
                        // absorbs the error.
                        if ((listView.SelectedItem != null && ((Core.Category)(listView.SelectedItem))._Parent == 0))
                        {
                            // Like the insert dialog, it receives InsertRequest, ColumnName,
                            // InsertDialogTexts and the items cache.
                            CategorySimpleSubInsertDialog _categorySimpleSubDialog = new CategorySimpleSubInsertDialog(this, postman.server, InsertRequest, ColumnName, InsertDialogTexts, items, ItemType);
                            await Navigation.PushPopupAsync(_categorySimpleSubDialog);
                        }
                    }
                }
                catch { }
            };
        }

        /// <summary>
        /// Delete page
        /// </summary>
        void deleteToolbarItem()
        {
            try
            {
            if (Device.OS == TargetPlatform.Android)
                ToolbarItems.Add(new ToolbarItem(Res.Delete, "deletex.png", getActionOpenAsyncDeletePage(), ToolbarItemOrder.Secondary, 0));
            else
                ToolbarItems.Add(new ToolbarItem("", "deletex.png", getActionOpenAsyncDeletePage(), ToolbarItemOrder.Secondary, 0));
            }
            catch { }
        }
        /// <summary>
        /// Delete always opens the popup dialog; no page type or modal choice exists for it.
        /// </summary>
        private Action getActionOpenAsyncDeletePage()
        {
            return async () =>
            {
                try
                {
                    // With no row selected, the tap does nothing.
                    if ((listView.SelectedItem != null))
                    {
                        // The dialog receives the collection currently shown (searchItems in
                        // search mode, items otherwise), the list view itself, and the property
                        // name to show in its question.
                        CategorySimpleDeleteDialog _categorySimpleDialogDelete = new CategorySimpleDeleteDialog(this, postman.server, DeleteRequest, DeleteDialogTexts, listView, IsSearch ? searchItems : items, ItemType, DeleteQuestionWillDisplayProperty);
                        await Navigation.PushPopupAsync(_categorySimpleDialogDelete);
                    }
                }
                catch { }
            };
        }

        /// <summary>
        /// Detail page
        /// </summary>
        void goDetail()
        {
            try
            {
                // The returned action is invoked right away. It runs synchronously up to its first
                // await, so the selected item is read while the tap handler is still running.
                getActionOpenAsyncDetailPage(IsModalDetailPage, DetailPageType)();
            }
            catch { } 
        }
        /// <summary>
        /// The detail page type needs a constructor that takes one argument, the selected item.
        /// Activator chooses that constructor from the argument, and any failure to find or run it
        /// is swallowed.
        /// </summary>
        private Action getActionOpenAsyncDetailPage(bool modalValue, Type cp)
        {
            return async () =>
            {
                try
                {
                    if (modalValue)
                        await Navigation.PushModalAsync((ContentPage)Activator.CreateInstance(cp, (listView.SelectedItem)));
                    else
                        await Navigation.PushAsync((ContentPage)Activator.CreateInstance(cp, (listView.SelectedItem)));
                }
                catch { }
            };
        }

        /// <summary>
        /// Update page
        /// </summary>
        void updateToolbarItem()
        {
            try
            {
            // Same label rule as the other toolbar items, with the edit text and icon.
            if (Device.OS == TargetPlatform.Android)
                ToolbarItems.Add(new ToolbarItem(Res.Edit, "updatex.png", getActionOpenAsyncUpdatePage(IsModalUpdatePage, IsDialogUpdatePageType, UpdatePageType), ToolbarItemOrder.Secondary, 0));
            else
                ToolbarItems.Add(new ToolbarItem("", "updatex.png", getActionOpenAsyncUpdatePage(IsModalUpdatePage, IsDialogUpdatePageType, UpdatePageType), ToolbarItemOrder.Secondary, 0));
            }
            catch { }
        }
        /// <summary>
        /// The update handler checks the selection at tap time and does nothing when no row is
        /// selected.
        /// </summary>
        private Action getActionOpenAsyncUpdatePage(bool modalValue, bool IsDialog, Type cp)
        {
            return async () =>
            {
                try
                {
                    if (listView.SelectedItem != null)
                    {
                        // The page path passes the selected item to the page type's one-argument
                        // constructor, as the detail page does.
                        if (!IsDialog)
                        {
                            if (modalValue)
                                await Navigation.PushModalAsync((ContentPage)Activator.CreateInstance(cp, listView.SelectedItem));
                            else
                                await Navigation.PushAsync((ContentPage)Activator.CreateInstance(cp, listView.SelectedItem));
                        }
                        else
                        {
                            // The dialog path hands over the selected item together with
                            // ColumnName and UpdateWillDisplayProperty; unlike delete, it receives
                            // no collection.
                            object _item = listView.SelectedItem;
                            CategorySimpleUpdateDialog _categorySimpleDialogUpdate = new CategorySimpleUpdateDialog(this, postman.server, UpdateRequest, ColumnName, UpdateDialogTexts, _item, ItemType, UpdateWillDisplayProperty);
                            await Navigation.PushPopupAsync(_categorySimpleDialogUpdate);
                        }
                    }
                }
                catch { }
            };
        }
        #endregion

        #region Getter and Setter

        //ByteModels
        /// <summary>
        /// ColumnName for Insert, Delete, Update Functions
        /// </summary>
        public string SearchColumnName { get; set; }
        /// <summary>
        /// ColumnName for Insert, Delete, Update Functions
        /// </summary>
        public string ColumnName { get; set; }
        /// <summary>
        /// Item Type
        /// </summary>
        public Type ItemType { get; set; }
        /// <summary>
        /// Wanted item count
        /// </summary>
        public byte WillWantItemCount { get; set; }
        /// <summary>
        /// Activity Indicator Text
        /// </summary>
        /// 
        public string ActivityIndicatorText { get; set; }
        /// <summary>
        /// Main Layout Margin
        /// </summary>
        public Thickness MainLayoutMargin { get; set; }
        /// <summary>
        /// Insert Page Type
        /// </summary>
        public Type InsertPageType { get; set; }
        /// <summary>
        ///İf Is Popup Page
        /// </summary>
        public bool IsModalInsertPage { get; set; }    
        /// <summary>
        /// Is dialog page
        /// </summary>
        public bool IsDialogInsertPageType { get; set; }
        /// <summary>
        /// Insert Dialog Text
        /// </summary>
        public DialogTexts InsertDialogTexts { get; set; }
        /// <summary>
        /// Insert ToolBar Visible
        /// </summary>
        public bool InsertToolBarVisible { get; set; }
        /// <summary>
        /// Delete message will display property name
        /// Spesific for all item
        /// example "category name"
        /// </summary>
        public string DeleteQuestionWillDisplayProperty { get; set; }
        /// <summary>
        /// Delete Dialog Texts
        /// </summary>
        public DialogTexts DeleteDialogTexts { get; set; }
        /// <summary>
        /// Delete ToolBar Visibleity
        /// </summary>
        public bool DeleteToolBarVisible { get; set; }  
        /// <summary>
        /// Update PageType
        /// </summary>
        public Type UpdatePageType { get; set; } 
        /// <summary>
        /// If is popup page
        /// </summary>
        public bool IsModalUpdatePage { get; set; }       
        /// <summary>
        /// if is dialog page
        /// </summary>
        public bool IsDialogUpdatePageType { get; set; }
        /// <summary>
        /// Update Dialog Texts
        /// </summary>
        public DialogTexts UpdateDialogTexts { get; set; }
        /// <summary>
        /// Update message Will Display Property name
        /// Spesific for all item
        /// example "category name"
        /// </summary>
        public string UpdateWillDisplayProperty { get; set; }
        /// <summary>
        /// UpdateToolBar
        /// </summary>     
        public bool UpdateToolBarVisible { get; set; }
        /// <summary>
        /// Detail Page ContentPage
        /// </summary>
        public Type DetailPageType { get; set; }  
        /// <summary>
        /// If go Detail goto Detail page
        /// </summary>
        public bool IsSelectedGoDetailPage { get; set; }
        /// <summary>
        /// Listview selected item in here
        /// </summary>
        public bool IsSelectableListViewItem { get; set; }
        /// <summary>
        /// Listview Items Search
        /// </summary>
        public bool IsSearch { get; set; }
        /// <summary>
        /// Search Bar visible
        /// </summary>
        public bool IsSearchBarVisible { get; set; }
        /// <summary>
        /// Listview Data Template
        /// </summary>
        public DataTemplate ListViewDataTemplate { get; set; }
        /// <summary>
        /// Action insert
        /// </summary>
        public Action InsertAction { get; set; }
        /// <summary>
        /// Action Delete
        /// </summary>
        public Action DeleteAction { get; set; }
        /// <summary>
        /// Action Update
        /// </summary>
        public Action UpdateAction { get; set; }
        /// <summary>
        /// List request
        /// </summary>
        public Request ListRequest { get; set; }
        /// <summary>
        /// Search request
        /// </summary>
        public Request SearchRequest { get; set; }
        /// <summary>
        /// Insert request
        /// </summary>
        public Request InsertRequest { get; set; }
        /// <summary>
        /// Delete Request
        /// </summary>
        public Request DeleteRequest { get; set; }
        /// <summary>
        /// Update Request
        /// </summary>
        public Request UpdateRequest { get; set; }
        /// <summary>
        /// List Response
        /// </summary>
        public Response ListResponse { get; set; }
        /// <summary>
        /// Insert Response
        /// </summary>
        public Response InsertResponse { get; set; }
        /// <summary>
        /// Delete Response
        /// </summary>
        public Response DeleteResponse { get; set; }
        /// <summary>
        /// Update Response
        /// </summary>
        public Response UpdateResponse { get; set; }

        /// <summary>
        /// ListView header visibleity
        /// </summary>
        public bool IsVisibleListViewHeader { get; set; }
        /// <summary>
        /// LİstView Header
        /// </summary>
        public string ListViewHeader { get; set; }
        /// <summary>
        /// ListView footer visibleity
        /// </summary>
        public bool IsVisibleListViewFooter { get; set; }
        /// <summary>
        /// ListView Footer
        /// </summary>
        public string ListViewFooter { get; set; }

        /// <summary>
        /// Listview cachingStrategy
        /// </summary>
        public ListViewCachingStrategy CachingStrategy { get; set; }
        /// <summary>
        /// Listview Has Uneven Rows
        /// </summary>
        public bool IsHasUnevenRows { get; set; }

        //ByteModels BindableProperties
        /// <summary>
        /// Is Post
        /// </summary>
        public static readonly BindableProperty IsPostProperty =
       BindableProperty.Create("IsPost", typeof(bool), typeof(ListPage), false, BindingMode.OneWay);

        /// <summary>
        /// IsPost is backed by IsPostProperty instead of an auto-property, so the indicator's
        /// binding in init sees every change. It is true while a search or page request is in
        /// flight, and it guards paging in ListView_ItemAppearing.
        /// </summary>
        public bool IsPost
        {
            get { return (bool)GetValue(IsPostProperty); }
            set { SetValue(IsPostProperty, value); }
        }

        /// <summary>
        /// IsNotLastItemArrive
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        /// <summary>
        /// Is Modal Detail Page
        /// </summary>
        public bool IsModalDetailPage { get; set; } = true;
        #endregion
    }
}
