/*
 * Builds the category, announcement, group and member list pages and the backend Request objects
 * they load and edit with. Each request wraps a Bindings dictionary of filters or values together
 * with the current user's SessionKey, and carries a numeric request code. Each page builder
 * creates its requests, constructs the page, stores it in a public static field and returns it.
 * The delete and update actions built here read the selected row from that static field only when
 * they run, and place a fresh request on the page's DeleteRequest or UpdateRequest. Deletion sets
 * Visibility to "Hidden", and the list requests ask only for rows whose Visibility is "Visible".
 */
using System;
using Xamarin.Forms;
using GalnoNor.NewControls;

using System.Collections.Generic;

using GalnoNor.Language;

using GalnoNor.Core;
using System.Runtime.CompilerServices;
using GalnoNor.Views.Controls.Labels;
using GalnoNor.Views.Controls.Images;
using GalnoNor.Views.Converter;
using GalnoNor.Views.Pages.SpecificObjects.ListPages.Category;
using GalnoNor.Views.Pages.SpecificObjects.ListPages.Members;

namespace GalnoNor.Views.Pages
{
    public static class ListPages
    {
        /// <summary>
        /// Set each time categorieslistPage runs. The category delete and update actions read the
        /// selected row through it, so they always act on the most recently built category page.
        /// </summary>
        public static CategoryListPage categorieslp;

        /// <summary>
        /// Builds the insert request for a new category with the given name and _Parent 0;
        /// categorieslistPage calls it with an empty name. The SessionKey is read here, so the
        /// request keeps whichever session was current when it was built.
        /// </summary>
        public static Request categoryInsertRequest(String text)
        {
            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13);
            bindings.Add("Name", text);
            bindings.Add("_Parent", 0);

            var newCategoryBindings = new Dictionary<String, Object>();
            newCategoryBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newCategoryBindings.Add("Bindings", bindings);
            return new Request(248414467, newCategoryBindings);
        }

        /// <summary>
        /// The returned action sends nothing itself. When run, it reads the list's selected
        /// Category and stores a request on the page's DeleteRequest. With no selection, the `as`
        /// cast gives null and reading _Id throws. The empty catch swallows that, and DeleteRequest
        /// stays as it was.
        /// </summary>
        public static Action categoryDeleteAction()
        {
            return new Action(() =>
            {

                try
                {

                    var category = categorieslp.listView.SelectedItem as Core.Category;

                    var bindings = new Dictionary<String, Object>();
                    bindings.Add("_Id", category._Id);

                    // Deleting only marks the row hidden. categoryListRequest filters on
                    // Visibility "Visible", so a hidden category drops out of the next list load.
                    bindings.Add("Visibility", "Hidden");

                    var deleteCategory = new Dictionary<String, Object>();
                    deleteCategory.Add("SessionKey", App.vt.getUser().SessionKey);
                    deleteCategory.Add("Bindings", bindings);
                    categorieslp.DeleteRequest = new Request(248414723, deleteCategory);
                }
                catch
                {

                }


            });
        }

        /// <summary>
        /// Follows the delete action's pattern but sends the selected category's current Name under
        /// the same request code as delete, with no Visibility change. Name is read when the action
        /// runs, so an edited value must already be on the Category object by then.
        /// </summary>
        public static Action categoryUpdateAction()
        {
            return new Action(() =>
                                               {

                                                   try
                                                   {
                                                       var category = categorieslp.listView.SelectedItem as Core.Category;

                                                       var bindings = new Dictionary<String, Object>();
                                                       bindings.Add("_Id", category._Id);

                                                       bindings.Add("Name", category.Name);

                                                       var updateCategory = new Dictionary<String, Object>();
                                                       updateCategory.Add("SessionKey", App.vt.getUser().SessionKey);
                                                       updateCategory.Add("Bindings", bindings);
                                                       categorieslp.UpdateRequest = new Request(248414723, updateCategory);
                                                   }
                                                   catch
                                                   {

                                                   }


                                               });
        }

        /// <summary>
        /// Lists visible categories for _Owner 13. The page receives this request once, at build
        /// time, so it keeps the SessionKey read here.
        /// </summary>
        public static Request categoryListRequest()
        {
            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13);
            bindings.Add("Visibility", "Visible");

            var newCategoryBindings = new Dictionary<String, Object>();
            newCategoryBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newCategoryBindings.Add("Bindings", bindings);
            return new Request(248415491, newCategoryBindings);
        }

        /// <summary>
        /// All requests are built before the page. The page is stored in categorieslp before it is
        /// returned, so the actions find it, since they look the field up only when they run.
        /// </summary>
        public static ContentPage categorieslistPage()
        {
             var backEndInsertRequest = categoryInsertRequest("");
             // Both are passed as null. The delete and update actions later fill the page's
             // DeleteRequest and UpdateRequest from the selected row.
             Request categoryDeleteRequest = null;
             Request categoriUpdateRequest = null;
            var backEndGetrequest = categoryListRequest();



            // Each row shows only the Name property, coloured from the app's TextColor resource.
            var itemTemplate = DataTemplates.OnlyText("Name", (Color)Application.Current.Resources["TextColor"]); ;

            // Arguments are positional, in the order CategoryListPage's constructor takes them.
            // The three DialogTexts sit beside the insert, delete and update arguments and hold
            // the localized strings for those dialogs.
            categorieslp = new CategoryListPage(Res.Categories, App.si, backEndGetrequest, itemTemplate,
                 typeof(Core.Category), "Name", 3, 100, null, null, backEndInsertRequest, typeof(SimpleInsertDialog), false, true,
                 new DialogTexts() { DialogTitleText = Res.NewCategory, DialogCancelButtonText = Res.Cancel, DialogSendButtonText = Res.Send, DialogInsertLastStateText = Res.Error, ActivityIndicatorText=Res.PleaseWait },
                 true, categoryDeleteAction(), categoryDeleteRequest, new DialogTexts() { DialogTitleText = Res.Attention, DialogQuestionText=Environment.NewLine+ Res.DeleteTheCategory,DialogCancelButtonText=Res.Cancel, DialogSendButtonText = Res.Delete, ActivityIndicatorText = Res.Deleting, DialogInsertLastStateText = Res.Error }, "Name", true, categoryUpdateAction(), categoriUpdateRequest, typeof(SimpleUpdateDialog), false, true,
                 new DialogTexts(Res.NewValue, "", Res.Cancel, Res.Send, Res.Error, Res.PleaseWait), "Name");

            return categorieslp;
        }

        /// <summary>
        /// Assigned by announcementslistPage and read by announcementDeleteAction when that action
        /// runs.
        /// </summary>
        public static ListPage announcementslp;

        
        /// <summary>
        /// Besides _Id and Visibility "Hidden", the announcement delete also sends _Owner 13 and
        /// the announcement's _Group. A null selection throws on _Id and is swallowed, which leaves
        /// DeleteRequest unchanged.
        /// </summary>
        public static Action announcementDeleteAction()
        {
            return new Action(() =>
            {

                try
                {

                    var announcement = announcementslp.listView.SelectedItem as Announcement;

                    var bindings = new Dictionary<String, Object>();
                    bindings.Add("_Id", announcement._Id);

                    bindings.Add("_Owner", 13);
                    bindings.Add("_Group", announcement._Group);
                    bindings.Add("Visibility", "Hidden");

                    var deleteAnnouncement = new Dictionary<String, Object>();
                    deleteAnnouncement.Add("SessionKey", App.vt.getUser().SessionKey);
                    deleteAnnouncement.Add("Bindings", bindings);
                    announcementslp.DeleteRequest = new Request(248414722, deleteAnnouncement);
                }
                catch
                {

                }


            });
        }

      
        

        /// <summary>
        /// Asks for visible announcements of _Owner 13, ordered by _Id with OrderDirection 1.
        /// </summary>
        public static Request announcementListRequest()
        {
            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13);
            bindings.Add("Visibility", "Visible");
            var OrderFields = new string[] { "_Id" };

            var newCategoryBindings = new Dictionary<String, Object>();
            newCategoryBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newCategoryBindings.Add("Bindings", bindings);
            newCategoryBindings.Add("OrderFields", OrderFields);
            newCategoryBindings.Add("OrderDirection", 1);
            return new Request(248415490, newCategoryBindings);
        }

        /// <summary>
        /// Compared with the category call, the insert request, the update action and the update
        /// request are null. AnnouncementAddAndEdit is given as the dialog type in both places
        /// where the category page passes its insert and update dialogs.
        /// </summary>
        public static ContentPage announcementslistPage()
        {
            
            Request anouncementDeleteRequest = null;
            var backEndGetrequest = announcementListRequest();



            // Rows show the Title property, coloured from the TextColor resource.
            var itemTemplate = DataTemplates.OnlyText("Title", (Color)Application.Current.Resources["TextColor"]);
            announcementslp = new ListPage(Res.Announcements, App.si, backEndGetrequest, itemTemplate, 
                typeof(Core.Announcement), "Title", 3, 10, null, null, null, typeof(AnnouncementAddAndEdit),
                false, false , null, true,
 announcementDeleteAction(), anouncementDeleteRequest, new DialogTexts() { DialogTitleText = Res.Attention, DialogQuestionText = Environment.NewLine + Res.DeleteTheAnouncement, DialogCancelButtonText = Res.Cancel, DialogSendButtonText = Res.Delete, ActivityIndicatorText = Res.Deleting, DialogInsertLastStateText = Res.Error }, "Title", true, null, null, typeof(AnnouncementAddAndEdit), false, false, null, "");
            return announcementslp;
        }
        public static ListPage groupslp;
        /// <summary>
        /// Builds a query for the members whose _Parent is the given group id, under _Owner 13.
        /// </summary>
        public static Request getGroupMembers(int grupId)
        {

            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13); bindings.Add("_Parent", grupId); 
            var newMemberBindings = new Dictionary<String, Object>();
            newMemberBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newMemberBindings.Add("Bindings", bindings); 
            return new Request(248415493, newMemberBindings);
        }

        /// <summary>
        /// Has the same shape as categoryInsertRequest but sends no _Parent key. groupslistPage
        /// calls it with an empty name.
        /// </summary>
        public static Request groupInsertRequest(String text)
        {
            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13);
            bindings.Add("Name", text); 
            var newCategoryBindings = new Dictionary<String, Object>();
            newCategoryBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newCategoryBindings.Add("Bindings", bindings);
            return new Request(248414468, newCategoryBindings);
        }



        /// <summary>
        /// Marks the selected group hidden through groupslp.DeleteRequest, and groupListRequest
        /// asks only for visible groups. A null selection is swallowed, as in the other actions.
        /// </summary>
        public static Action groupDeleteAction()
        {
            return new Action(() =>
            {

                try
                {

                    var group = groupslp.listView.SelectedItem as Group;

                    var bindings = new Dictionary<String, Object>();
                    bindings.Add("_Id", group._Id);

                    bindings.Add("Visibility", "Hidden");

                    var deleteGroup = new Dictionary<String, Object>();
                    deleteGroup.Add("SessionKey", App.vt.getUser().SessionKey);
                    deleteGroup.Add("Bindings", bindings);
                    groupslp.DeleteRequest = new Request(248414724, deleteGroup);
                }
                catch
                {

                }


            });
        }

        /// <summary>
        /// Sends the selected group's Name, read when the action runs, under the same request code
        /// as the group delete.
        /// </summary>
        public static Action groupUpdateAction()
        {
            return new Action(() =>
            {

                try
                {

                    var group = groupslp.listView.SelectedItem as Group;

                    var bindings = new Dictionary<String, Object>();
                    bindings.Add("_Id", group._Id);

                    bindings.Add("Name", group.Name);

                    var updateGroup = new Dictionary<String, Object>();
                    updateGroup.Add("SessionKey", App.vt.getUser().SessionKey);
                    updateGroup.Add("Bindings", bindings);
                    groupslp.UpdateRequest = new Request(248414724, updateGroup);
                }
                catch
                {

                }


            });
        }

        /// <summary>
        /// Asks for visible groups of _Owner 13. It is built once, when the page is built.
        /// </summary>
        public static Request groupListRequest()
        {
            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13);
            bindings.Add("Visibility", "Visible");

            var newCategoryBindings = new Dictionary<String, Object>();
            newCategoryBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newCategoryBindings.Add("Bindings", bindings);
            return new Request(248415492, newCategoryBindings);
        }

        /// <summary>
        /// Unlike the category page, each row here uses a custom template with a group icon that
        /// opens that group's members.
        /// </summary>
        public static ContentPage groupslistPage()
        {
            var backEndInsertRequest = groupInsertRequest("");
            Request groupDeleteRequest = null;
            Request groupUpdateRequest = null;
            var backEndGetrequest = groupListRequest();
           
            // Each call of this factory makes a fresh label, image and recognizer, so every tap
            // handler closes over one row's own controls.
            var itemTemplate = new DataTemplate(() =>
            {
                var name = new ValvolioTextLabel(); name.SetBinding(ValvolioTextLabel.TextProperty, "Name"); name.SetDynamicResource(Label.TextColorProperty, "TextColor"); name.VerticalOptions = LayoutOptions.CenterAndExpand; name.Margin = 10;
                var goMemberPage = new Image
                {
                    Source = "groupicon.png",
                    Aspect = Aspect.AspectFit,
                    Margin = new Thickness(0, 3, 10, 3),
                    HorizontalOptions = LayoutOptions.EndAndExpand

                };
                var tapMessageToMemberForward = new TapGestureRecognizer();
                // Binding "." makes the recognizer's CommandParameter the row's binding context,
                // which is the Group shown in that row.
                tapMessageToMemberForward.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                // The handler reads the Group back through the image's first gesture recognizer,
                // which is this one because it is the only one added. A context that is not a
                // Group gives null, and nothing is pushed.
                tapMessageToMemberForward.Tapped += (s, e) =>
                {
                    try
                    {


                        var g = ((TapGestureRecognizer)(((Image)s).GestureRecognizers[0])).CommandParameter as Group;
                        if (g != null)
                        {
                            // Opens GroupMembers for the tapped group on the groups page's
                            // navigation stack.
                            groupslp.Navigation.PushAsync(new GroupMembers(g));
                        }

                    }
                    catch
                    {

                    }

                };
                goMemberPage.GestureRecognizers.Add(tapMessageToMemberForward);

                var stackLayout = new StackLayout();
                stackLayout.Orientation = StackOrientation.Horizontal;
                 stackLayout.Children.Add(name);
                 stackLayout.Children.Add(goMemberPage);
                 var cell =  new ViewCell { View = stackLayout };
                // Gives every group row a fixed height of 50.
                cell.Height = 50;
 return cell;
            });
            // Uses the same argument layout as the category page, with the group requests,
            // actions, dialogs and texts.
            groupslp = new ListPage(Res.Groups, App.si, backEndGetrequest, itemTemplate,
                typeof(Core.Group), "Name", 3, 10, null, null, backEndInsertRequest, typeof(SimpleInsertDialog), false, true,
                new DialogTexts() { DialogTitleText = Res.NewGroup, DialogCancelButtonText = Res.Cancel, DialogSendButtonText = Res.Send, DialogInsertLastStateText = Res.Error, ActivityIndicatorText = Res.PleaseWait },
                true, groupDeleteAction(), groupDeleteRequest, new DialogTexts() { DialogTitleText = Res.Attention, DialogQuestionText = Environment.NewLine + Res.DeleteTheGroup, DialogCancelButtonText = Res.Cancel, DialogSendButtonText = Res.Delete, ActivityIndicatorText = Res.Deleting, DialogInsertLastStateText = Res.Error }, "Name", true, groupUpdateAction(), groupUpdateRequest, typeof(SimpleUpdateDialog), false, true,
                new DialogTexts(Res.NewValue, "", Res.Cancel, Res.Send, Res.Error, Res.PleaseWait), "Name");

            return groupslp;
        }
        /// <summary>
        /// Assigned by memberslistPage. The member tap handler uses it to set IsBusy and to
        /// navigate.
        /// </summary>
        public static MembersListPage memberslp;
        /// <summary>
        /// Fetches the first page of ordinary members: Level equal to MemberLevel.Member, Offset 0
        /// and Count 10, ordered by _Id with OrderDirection 1, and limited to the listed fields.
        /// </summary>
        private static Request getMembers()
        {
       
            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13); bindings.Add("Level", (int)Helpers.MemberLevel.Member);

            // Banned must be among the fields, since the ban icon converter and the ban toggle
            // both read it; the rows and the chat page show the member's Image.
            var fields = new string[] { "_Id", "GSM", "email", "Certificated", "Level", "Gender", "Name", "Banned", "Image" };
            var newMemberBindings = new Dictionary<String, Object>();
            newMemberBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newMemberBindings.Add("Bindings", bindings);
            newMemberBindings.Add("Fields", fields);
          
            newMemberBindings.Add("OrderFields", new string[] { "_Id" });
            newMemberBindings.Add("OrderDirection", 1);
            newMemberBindings.Add("Offset", 0);
            newMemberBindings.Add("Count", 10);

            return new Request(248415494, newMemberBindings);
        }

        /// <summary>
        /// Search counterpart of getMembers. It starts with an empty PartialName, OrderDirection 0
        /// and the same first ten rows, and it names no Fields or OrderFields.
        /// </summary>
        private static Request getSearchMembers()
        {
            var bindings = new Dictionary<String, Object>();
            bindings.Add("_Owner", 13); bindings.Add("Level", (int)Helpers.MemberLevel.Member);
           
            var newMemberBindings = new Dictionary<String, Object>();
            newMemberBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newMemberBindings.Add("Bindings", bindings);

            newMemberBindings.Add("OrderDirection", 0);
            newMemberBindings.Add("Offset", 0);
            newMemberBindings.Add("Count", 10);
            newMemberBindings.Add("PartialName", "");

            return new Request(248430614, newMemberBindings);
        }

        /// <summary>
        /// Sends the opposite of the member's current Banned value: "No" becomes "Yes", and any
        /// other value, "Yes" included, becomes "No". The Member object is not changed here; the
        /// tap handler flips it after a successful reply. A null Banned throws on Equals.
        /// </summary>
        private static Request banMember(Member me)
        {
            var param = new Dictionary<String, Object>();
            param.Add("_Id", me._Id);
             param.Add("Banned", me.Banned.Equals("No") ? "Yes" : "No");
            var newBindings = new Dictionary<String, Object>();
            newBindings.Add("SessionKey", App.vt.getUser().SessionKey);
            newBindings.Add("Bindings", param);
            return new Request(248414726, newBindings);
        }


        /// <summary>
        /// Builds the members page with a five-column row template in which all the tappable
        /// controls share one recognizer.
        /// </summary>
        public static ContentPage memberslistPage()
        {

            var backEndGetrequest = getMembers();

            var backEndSearchRequest = getSearchMembers();



            // Everything inside is created per row, so the Equals checks in the handler compare
            // the sender against this row's own controls.
            var itemTemplate = new DataTemplate(() =>
            {
                // Declared outside the try, so a partly built grid is still wrapped in the cell if
                // a later step throws.
                Grid grid = new Grid();
                try
                {

                    var valvolioProfil = new ValvolioRadiusAndBorderImage();
                    valvolioProfil.SetBinding(ValvolioRadiusAndBorderImage.SourceProperty, "Image", converter: new Views.Converter.ImageSourceConverter());
                    var name = new FirstLetterColorfulLabel(); name.SetDynamicResource(Label.TextColorProperty, "TextColor"); name.SetBinding(Label.TextProperty, "Name");
                    name.VerticalOptions = LayoutOptions.Center;
                    var valvolioBan = new Image { };
                    // The ban icon's source comes from the Banned string through
                    // BannedImageSourceConverter. After a successful toggle, the handler sets the
                    // icon directly.
                    valvolioBan.SetBinding(ValvolioRadiusAndBorderImage.SourceProperty, "Banned", converter: new BannedImageSourceConverter());
                    var valvolioGroup = new Image { Source = "selectgroupicon.png" };
  
                    var valvolioMessageSend = new Image { Source = "sendicon.png" };
 

                    // The same recognizer is attached to six elements. The handler finds the
                    // tapped one by comparing the sender with the captured controls, in the order
                    // ban, group, message, name, grid, profile, and returns after the first match.
                    var tapMessageToMemberForward = new TapGestureRecognizer();
                    tapMessageToMemberForward.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                    tapMessageToMemberForward.Tapped += async (s, e) =>
                   {
                       try
                       {

                           Member me = null; 
                           // IsBusy is raised before the request is sent. The member comes from
                           // CommandParameter, which is the bound row item.
                           if (valvolioBan.Equals(s))
                           {
                               memberslp.IsBusy = true;
                               me = ((TapGestureRecognizer)(((Image)s).GestureRecognizers[0])).CommandParameter as Member;
                              
                              
                               var response = await App.Postman().sendPackage(banMember(me));
                               // The local state and the icon change only when the response passes
                               // IsNotResponseNullOrContainerNull and at least one row was
                               // affected. Otherwise the member stays as shown.
                               if (response.IsNotResponseNullOrContainerNull() && response.AffectedRows > 0)
                               {
                                   // For example, when Banned was "No", "Yes" was sent, so the
                                   // member is now marked "Yes" and shows doesbannedicon.png. The
                                   // reverse case shows dobannedicon.png.
                                   if (me.Banned.Equals("No"))
                                   {
                                       me.Banned = "Yes";
                                       ((Image)s).Source = "doesbannedicon.png";
                                   }
                                   else
                                   {
                                       me.Banned = "No";
                                       ((Image)s).Source = "dobannedicon.png";

                                   }
                                }

                               // If sending or the cast throws, the catch below clears IsBusy.
                               memberslp.IsBusy =false;
                               return;
                           }

                           // Opens MemberGroups modally for the tapped member.
                           if (valvolioGroup.Equals(s))
                           {
                               me = ((TapGestureRecognizer)(((Image)s).GestureRecognizers[0])).CommandParameter as Member;
                               await memberslp.Navigation.PushModalAsync(new MemberGroups(me), true);
                               return;
                           }

                           if (valvolioMessageSend.Equals(s))
                           {
                               me = ((TapGestureRecognizer)(((Image)s).GestureRecognizers[0])).CommandParameter as Member;
                               // On Android, ChatPageForAndroid opens modally; other platforms
                               // push ChatPageForIOS onto the navigation stack. Both receive the
                               // member's _Id, Name, Image and Level.
                               if (Device.OS == TargetPlatform.Android)
                               {
                                   await memberslp.Navigation.PushModalAsync(
                                       new ChatPageForAndroid(me._Id, me.Name, me.Image, me.Level), true);
                               }
                               else
                               {
                                   await memberslp.Navigation.PushAsync(new ChatPageForIOS(me._Id, me.Name, me.Image, me.Level), true);

                               }
                               return;
                           }
                           
                           // Tapping the name, the grid or the profile image opens MemberDetail
                           // modally. Each branch casts the sender to its own type (Label, Grid or
                           // Image) before reading the first recognizer.
                           if (name.Equals(s))
                           {
                               me = ((TapGestureRecognizer)(((Label)s).GestureRecognizers[0])).CommandParameter as Member;
                               await memberslp.Navigation.PushModalAsync(new MemberDetail(me));
                               return;
                           }
                           if (grid.Equals(s))
                           {
                               me = ((TapGestureRecognizer)(((Grid)s).GestureRecognizers[0])).CommandParameter as Member;//Grid
                               await memberslp.Navigation.PushModalAsync(new MemberDetail(me));
                               return;
                           }
                           if (valvolioProfil.Equals(s))
                           {
                               me = ((TapGestureRecognizer)(((Image)s).GestureRecognizers[0])).CommandParameter as Member;
                               await memberslp.Navigation.PushModalAsync(new MemberDetail(me));
                           }

                       }
                       catch
                       {
                           // Clears IsBusy in case the ban branch threw after raising it. Failures
                           // in the other branches are dropped without notice.
                           memberslp.IsBusy = false;
                       }

                   };
                    valvolioMessageSend.GestureRecognizers.Add(tapMessageToMemberForward);
                    valvolioBan.GestureRecognizers.Add(tapMessageToMemberForward);
                    valvolioGroup.GestureRecognizers.Add(tapMessageToMemberForward);
                    name.GestureRecognizers.Add(tapMessageToMemberForward);
                    valvolioProfil.GestureRecognizers.Add(tapMessageToMemberForward);
                    grid.GestureRecognizers.Add(tapMessageToMemberForward);
                    // Column widths: 50 for the profile image, the remaining width for the name,
                    // then three 35-wide columns for the ban, group and message icons placed
                    // below.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 50 }); //Profile
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //isim
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
                    grid.Margin = 2;

                    grid.Children.Add(valvolioProfil, 0, 0); grid.Children.Add(name, 1, 0); grid.Children.Add(valvolioBan, 2, 0);
                    grid.Children.Add(valvolioGroup, 3, 0); grid.Children.Add(valvolioMessageSend, 4, 0);
                }
                catch
                {

                }
                // The ViewCell is returned even when building the grid failed part way.
                return new ViewCell
                {
                    View = grid
                };
            });

            // Supplies the list request, the search request, the row template and the Member type;
            // most of the other positional arguments are null, false or empty, and the list uses
            // RetainElement caching.
            memberslp = new MembersListPage(Res.Members, App.si, backEndGetrequest, itemTemplate,
                typeof(Core.Member), "", 3, 10, backEndSearchRequest, null, null, null, false, false, null, false, null, null,
                null, "", false,
                 null, null, null, false, false, null, "", false, null, false, false, true, false, null, false, null,
                 ListViewCachingStrategy.RetainElement, true, "Name");

            return memberslp;
        }

    }
}
