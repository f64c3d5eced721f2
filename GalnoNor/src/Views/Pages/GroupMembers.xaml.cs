/*
 * Builds a page listing the members of one group. The constructor sets the title from the group's
 * name and builds a request from the group's id and the current user's session key. It then gives
 * that request, a text-only item template and styling to the nested list view, and starts its
 * first load. Last, the loading overlay gets the page, its colours and its wait text.
 */
using GalnoNor.Core;
using GalnoNor.NewControls;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupMembers : ContentPage
    {
        public GroupMembers(Group group)
        {
            // Any exception during setup is caught and dropped. The page is still constructed, but
            // every step after the failing one is skipped.
            try
            {
                InitializeComponent();
                Title = String.Format("'{0}' {1}", group.Name, Language.Res.PeopleInGroup);

                // Built first so it can be assigned to ListRequest before firstLoadItems runs at
                // the end of the list setup.
                Request r = getMembersOfGroup(group);

                DataTemplate template = DataTemplates.OnlyText("Name", (Color)Application.Current.Resources["TextColor"]);

                // Postman, ListRequest, ItemType, the template and the colours are all assigned
                // before firstLoadItems is called below.
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.Postman = App.Postman();
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ListRequest = r;
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ItemType = typeof(MemberGroupModel);
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ItemTemplate = template;
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ParentContentPage = this;
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.SeparatorColor = (Color)Application.Current.Resources["SeparatorColor"];
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.IsSelectableListViewItem = false;
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.BackgroundColor = Color.Transparent;
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.ai.Color = Color.White;
                listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.firstLoadItems();

                listViewAndActivityIndicator.loading.ParentContentPage = this;
                listViewAndActivityIndicator.loading.ai.BackgroundColor = Color.Transparent;
                listViewAndActivityIndicator.loading.ai.Color = Color.White;
                listViewAndActivityIndicator.loading.label.TextColor = Color.White;

                listViewAndActivityIndicator.loading.ActivityIndicatorText = Language.Res.PleaseWait;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Puts the filter bindings, the session key and a window of offset 0 and count 10 into one
        /// dictionary, then wraps it in a Request with a fixed numeric code.
        /// </summary>
        private Request getMembersOfGroup(Group group)
        {

            Dictionary<string, object> filters = new Dictionary<string, object>();
            filters.Add("_Owner", 13);
            // The group's _Id, stored under "_Parent", is the only filter value that comes from
            // the argument.
            filters.Add("_Parent", group._Id);


            Dictionary<string, object> data = new Dictionary<string, object>();
            // The session key is read when the page is constructed, so it belongs to the user who
            // is current at that moment.
            data.Add("SessionKey", App.vt.getUser().SessionKey);
            data.Add("Bindings", filters);
            data.Add("Offset", 0);
            data.Add("Count", 10);

            return new Request(248415493, data);

        }

    }
}
