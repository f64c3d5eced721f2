/*
 * Builds the app's side menu from the signed-in user's level and the category list, and turns each
 * entry into an action that closes the drawer and shows a page in the master-detail page's Detail
 * area. addMenus collects entries in display order into menuItems, with addSubMenus and
 * addManagerMenus appending to that same list, and initMenu then puts the non-null ones into
 * stack2. Each navigation action replaces App.valvolioMDPage.Detail with a fresh
 * ValvolioNavigationPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using GalnoNor.Core;
using GalnoNor.Views.Controls.MenuItems;
using GalnoNor.Views.Controls.Pages;
using GalnoNor.Language;
using GalnoNor.Helpers;
using MenuItem = GalnoNor.Views.Controls.MenuItems.MenuItem;

namespace GalnoNor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {
        /// <summary>
        /// One field per possible menu entry; a field left null is skipped by initMenu, so null
        /// means the entry is not shown for the current level.
        /// </summary>
        public MenuItem
                    myProfil, home, messages, about, recourse, login, exit, register, customerAbout;

        /// <summary>
        /// The order of this list is the top-to-bottom order of the rendered menu; it may hold
        /// nulls.
        /// </summary>
        private List<MenuItem> menuItems;
        /// <summary>
        /// InitializeComponent has to run first, because label1, label2 and stack2 are created by
        /// it and are used right after.
        /// </summary>
        public MasterPage()
        {
            InitializeComponent();

            try
            {
                Title = "Menu";
                Icon = "toasticon.png";
                
                label1.Text = "Jane Doe";
                label2.Text = "";
                 
                addMenus();

            }
            catch (Exception e)
            {
            }

        }
        /// <summary>
        /// A Level of null becomes 0 and then goes through the same comparisons as any other value.
        /// A level that matches none of the three branches gets only home, the category tree and
        /// the manager check.
        /// </summary>
        public void addMenus()
        {
            try
            {
                var userLevel = App.vt.getUser().Level ?? 0;

                // A call after the user's level changed starts from no entries, so none of the
                // earlier role's entries are left over.
                myProfil = messages = recourse = login = exit = register = customerAbout = null;
                // Home is built for every level; it opens the Category page with the Home title
                // and category id 0.
                home = new MenuItem(Res.Home.ToLower(), MenuCategoryAction(typeof(Category), Res.Home, 0));

                if (userLevel == (int)MemberLevel.Owner)
                {
                    myProfil = new MenuItem(Res.MyProfile.ToLower(), typeof(MyProfil));
                    // The last argument is the badge count, read from Settings when the menu is
                    // built, so it only changes when addMenus runs again.
                    messages = new MenuItem(Res.Messages.ToLower(), typeof(Chats), MenuItem.MenuType.Default, Settings.TotalNewMessageCountForOwner);
                    customerAbout = new MenuItem(Res.CustomerAboutPageTitle.ToLower(), typeof(CustomerAbout));
                    recourse = new MenuItem(Res.Recourses.ToLower(), typeof(Recourses), MenuItem.MenuType.Default, Settings.TotalRecourseCount);
                    exit = new MenuItem(Res.Exit.ToLower(), Exit);
                }
                else if (userLevel == (int)MemberLevel.Anonymous)
                {
                    customerAbout = new MenuItem(Res.CustomerAboutPageTitle.ToLower(), typeof(CustomerAbout));
                    register = new MenuItem(Res.Register.ToLower(), typeof(Register));
                    login = new MenuItem(Res.SignIn.ToLower(), typeof(Login));
                }
                else if (userLevel == (int)MemberLevel.Member)
                {
                    myProfil = new MenuItem(Res.MyProfile.ToLower(), typeof(MyProfil));
                    // Members get a platform-specific chat page with the same constructor
                    // arguments: Android opens it modally, other platforms as a popup.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        messages = new MenuItem(Res.Messages.ToLower(), typeof(ChatPageForAndroid), new object[] { 0, "Jane Doe", "", -1 }, MenuItem.MenuType.Default, MenuItem.PageOpeningType.Modal, Settings.TotalNewMessageCountForMember);
                    }
                    else
                    {
                        messages = new MenuItem(Res.Messages.ToLower(), typeof(ChatPageForIOS), new object[] { 0, "Jane Doe", "", -1 }, MenuItem.MenuType.Default, MenuItem.PageOpeningType.Popup, Settings.TotalNewMessageCountForMember);
                    }
                    customerAbout = new MenuItem(Res.CustomerAboutPageTitle.ToLower(), typeof(CustomerAbout));
                    exit = new MenuItem(Res.Exit.ToLower(), Exit);
                }

                // Final order: profile, home, category tree, messages, sign in, register, customer
                // about, about, exit, then the management block for owners.
                menuItems = new List<MenuItem>();
                menuItems.Add(myProfil);
                menuItems.Add(home);
                // This has to run between home and messages so that the category entries appear
                // directly under home.
                addSubMenus();
                menuItems.Add(messages);
                menuItems.Add(login);
                menuItems.Add(register);
                menuItems.Add(customerAbout);
                menuItems.Add(about);
                menuItems.Add(exit);
                addManagerMenus();

                initMenu();
            }
            catch(Exception e)
            {
            }

        }

        /// <summary>
        /// Lists only two tiers: each top-level category (_Parent == 0) followed at once by its
        /// direct children as DropDown entries. For categories A (id 1, parent 0), B (id 2, parent
        /// 1) and C (id 3, parent 2), the menu gets A then B; C is not listed. The full category
        /// list is fetched again for each top-level category.
        /// </summary>
        private void addSubMenus()
        {
            try
            {
                foreach (Core.Category item in App.vt.getAllCategory())
                {
                    if(item._Parent == 0)
                    {
                        // The lowercased name is both the menu label and the title passed to the
                        // Category page.
                        string categoryName = item.Name.ToLower();
                        menuItems.Add(new MenuItem(categoryName, MenuCategoryAction(typeof(Category), categoryName, item._Id)));
                        foreach (Core.Category subItem in App.vt.getAllCategory().Where(c => c._Parent == item._Id))
                        {
                            string subCategoryName = subItem.Name.ToLower();
                            menuItems.Add(new MenuItem(subCategoryName, MenuCategoryAction(typeof(Category), subCategoryName, subItem._Id), MenuItem.MenuType.DropDown));
                        }
                    }

                }
            }
            catch(Exception e)
            {
            }

        }
        /// <summary>
        /// Clearing first keeps a repeated addMenus from stacking a second copy of the menu under
        /// the first.
        /// </summary>
        private void initMenu()
        {
            try
            {
                stack2.Children.Clear();
                foreach (var item in menuItems)
                {
                    if (item != null)
                        stack2.Children.Add(item);
                }

            }
            catch(Exception e )
            {
            }

        }
        /// <summary>
        /// Runs after exit has been added, so the management title and its entries come below the
        /// regular menu.
        /// </summary>
        private void addManagerMenus()
        {
            try
            {
                // This re-reads the user rather than reusing userLevel, so a null Level never matches
                // here and no management block is shown.
                if (App.vt.getUser().Level == (int)MemberLevel.Owner)
                {
                    menuItems.Add(new MenuItem(Res.Management.ToUpper(), MenuItem.MenuType.Title));
                    // recourse is built only in the Owner branch of addMenus, so for an owner it
                    // is already set here.
                    menuItems.Add(recourse);
                    menuItems.Add(new MenuItem(Res.AnnouncementAdd.ToLower(), AnnouncementAddManager));
                    menuItems.Add(new MenuItem(Res.Members.ToLower(), MembersManager));
                    menuItems.Add(new MenuItem(Res.Categories.ToLower(), CategoriesManager));
                    menuItems.Add(new MenuItem(Res.Groups.ToLower(), GroupsManager));
                    menuItems.Add(new MenuItem(Res.Announcements.ToLower(), AnnouncementsManager));
                }

            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Closes the drawer before signing out, using this page's Navigation.
        /// </summary>
        private void Exit()
        {
            try
            {
                App.valvolioMDPage.IsPresented = false;
                Login.SignOutAsync(Navigation);
            }
            catch(Exception e)
            {
            }
           
        }

        /// <summary>
        /// The returned action creates the page through its parameterless constructor, so the type
        /// must have one and must derive from ContentPage for the cast.
        /// </summary>
        private Action MenuAction(Type contentPageType)
        {
            return () =>
            {
                try
                {
                    App.valvolioMDPage.IsPresented = false;
                    ContentPage contentPage = (ContentPage)Activator.CreateInstance(contentPageType);
                    App.valvolioMDPage.Detail = new ValvolioNavigationPage(contentPage);
                }
                catch(Exception e)
                {
                }
              
            };
        }

        /// <summary>
        /// The page type must have a constructor taking (string, int); it receives the lowercased
        /// category name and the category id, e.g. Res.Home and 0 for the home entry.
        /// </summary>
        Action MenuCategoryAction(Type contentPageType, string categoryName, int categoryId) //for navigationPage
        {
            return () =>
            {
                try
                {
                    // Hiding the drawer before Detail is swapped returns the user to the content
                    // area showing the new page.
                    App.valvolioMDPage.IsPresented = false;
                    ContentPage contentPage = (ContentPage)Activator.CreateInstance(contentPageType, categoryName, categoryId);
                    App.valvolioMDPage.Detail = new ValvolioNavigationPage(contentPage);
                }
                catch(Exception e)
                {
                }
               
            };
        }

        /// <summary>
        /// Each manager action builds a new ValvolioNavigationPage, so any pages pushed inside the
        /// previous Detail are dropped rather than kept underneath.
        /// </summary>
        private void MembersManager()//for navigationPage
        {
            try
            {
                App.valvolioMDPage.IsPresented = false;
                App.valvolioMDPage.Detail = new ValvolioNavigationPage(ListPages.memberslistPage());
            }
            catch(Exception e)
            {
            }

        }

        private void CategoriesManager()//for navigationPage
        {
            try
            {
                App.valvolioMDPage.IsPresented = false;
                App.valvolioMDPage.Detail = new ValvolioNavigationPage(ListPages.categorieslistPage());
            }
            catch (Exception e)
            {
            }

        }

        private void GroupsManager()//for navigationPage
        {
            try
            {
                App.valvolioMDPage.IsPresented = false;
                App.valvolioMDPage.Detail = new ValvolioNavigationPage(ListPages.groupslistPage());
            }
            catch(Exception e)
            {
            }
        }
        private void AnnouncementsManager()//for navigationPage
        {
            try
            {
                App.valvolioMDPage.IsPresented = false;
                App.valvolioMDPage.Detail = new ValvolioNavigationPage(ListPages.announcementslistPage());
            }
            catch(Exception e)
            {
            }

        }
        private void AnnouncementAddManager()//for navigationPage
        {
            try
            {
                App.valvolioMDPage.IsPresented = false;
                App.valvolioMDPage.Detail = new ValvolioNavigationPage(new AnnouncementAddAndEdit(null));
            }
            catch(Exception e)
            {
            }

        }

    }
}
