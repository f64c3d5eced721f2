/*
 * Shows one group's chat messages in a list that loads in pages from the server, and sends new
 * messages typed into the entry. The constructor builds a single list request, hooks the list
 * events and starts the first load. That load asks for Offset 0 and scrolls to the last item.
 * After that, each time the fourth item comes into view, the next page is fetched with an offset
 * equal to the current item count. IsPost keeps two page requests from overlapping, and
 * IsNotLastItemArrive stops paging once a short page arrives. A sent message goes out on a
 * background task and is inserted into the list on the main thread only after the server reports
 * affected rows.
 */
using GalnoNor.Core;
using GalnoNor.Language;
using GalnoNor.NewControls;
using GalnoNor.Services;
using GalnoNor.Views.Controls.Labels;
using GalnoNor.Views.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupChatPageForAndroid : ContentPage
    {
        /// <summary>
        /// Two-way bindable flag, false by default, that is true while a page request is awaiting
        /// its response.
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create("IsPost", typeof(bool), typeof(ChatPageForAndroid), false, BindingMode.TwoWay);

        int groupId;
        object items;
        Simple_Message fourth, messageWillSend;

        bool IsTap;
        public bool IsSaveDataBase { get; set; } = true;
        public bool IsHasImage { get; set; } = true;
        /// <summary>
        /// Stays true until a response returns fewer rows than WillWantItemCount; after that no
        /// more pages are requested.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        public byte WillWantItemCount { get; set; } = 15;
        public GroupChatPageForAndroid(Object groupId, Object groupName)
        {
            try
            {
                InitializeComponent();
                Title = string.Format("{0} {1}", groupName.ToString(), Res.GroupExtra);
                // groupId must be set before getSimpleMessageRequest runs, because the request's
                // bindings read it.
                this.groupId = Convert.ToInt32(groupId);

                ListRequest = getSimpleMessageRequest();
                Postman = App.Postman();
                ItemType = typeof(Simple_Message);

                // Clearing the selection right away leaves no row highlighted, so the same row can
                // be tapped again.
                listView1.ItemSelected += (sender, e) => { listView1.SelectedItem = null; };
                listView1.ItemAppearing += listView1_ItemAppearing;
                firstLoadItems();
            }
            catch { }
        }

        private void listView1_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // With fewer than four items, the index on the next line throws and the empty
                // catch ends the handler, so no page loads.
                if (!IsPost && SpecificForProject.countObservableCollection(items, ItemType) < 1) return;
                fourth = ((ObservableCollection<Simple_Message>)items)[3];
                if (e.Item.Equals(fourth))
                    loadItems();
            }
            catch { }
        }

        public async void firstLoadItems()
        {
            try
            {
                // Binds this page's IsVisible to its own IsBusy through ConverterBoolReverse, so
                // setting IsBusy below drives visibility.
                Binding busyBinding = new Binding("IsBusy", BindingMode.Default, new ConverterBoolReverse(), null, null, this);
                SetBinding(IsVisibleProperty, busyBinding);
                // A fresh collection is made and set as ItemsSource before any data arrives.
                SpecificForProject.newObservableCollection(ref items, ItemType);
                SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView1);
                IsBusy = true;

                // This is the same object as ListRequest, so the Offset and Count written here
                // stay on it until loadItems overwrites them.
                Request request = ListRequest;
                request.Container["Offset"] = 0;
                request.Container["Count"] = WillWantItemCount;
                var response = await Postman.sendPackage(request);

                // For example, 9 rows against a request for 15 means there is no older page to
                // fetch.
                if (response.AffectedRows < WillWantItemCount)
                {
                    IsNotLastItemArrive = false;
                }

                SpecificForProject.reverseFillItemsObservableCollection(response, ref items, ItemType);
                // LastOrDefault gives null on an empty list, and gotoScroll ignores null.
                gotoScroll(((ObservableCollection<Simple_Message>)items).Cast<object>().LastOrDefault());

                IsBusy = false;
            }
            catch
            {
                // A failed first load, such as no reply, still shows the page.
                IsBusy = false;
            }
        }

        private void gotoScroll(object ob)
        {
            try
            {
                if (ob != null)
                    listView1.ScrollTo(ob, ScrollToPosition.End, false);
            }
            catch { }
        }

        private async void loadItems()
        {
            try
            {
                // While an older page is on its way, no second request goes out for the same
                // offset.
                if (IsNotLastItemArrive && !IsPost)
                {
                    // Set before the await, so ItemAppearing events fired during the request find
                    // IsPost true and do nothing.
                    IsPost = true;
                    int oldTotalItem = ((ObservableCollection<Simple_Message>)items).Count;

                    Request request = ListRequest;
                    // The offset skips what is already loaded: with 15 items shown, the next
                    // request asks from offset 15.
                    request.Container["Offset"] = SpecificForProject.countObservableCollection(items, ItemType);
                    request.Container["Count"] = WillWantItemCount;
                    var response = await Postman.sendPackage(request);

                    if (response.AffectedRows < WillWantItemCount)
                        IsNotLastItemArrive = false;

                    SpecificForProject.reverseFillItemsObservableCollection(response, ref items, ItemType);

                    if (response.AffectedRows > 0)
                    {
                        int newTotalItem = ((ObservableCollection<Simple_Message>)items).Count;
                        // The index equals the number of rows just added; for example, 15 before
                        // and 15 arriving gives index 15.
                        gotoScroll(((ObservableCollection<Simple_Message>)items)[newTotalItem - oldTotalItem]);
                    }

                    IsPost = false;
                }
            }
            catch
            {
                // Clearing the flag on failure lets a later ItemAppearing try again.
                IsPost = false;
            }
        }

        private void saveDatabase(Response res)
        {
            // Runs on the thread pool; when IsSaveDataBase is set, it stores each Simple_Message
            // read from the response through App.vt.
            Task.Run(() =>
            {
                try
                {
                    if (IsSaveDataBase)
                    {
                        foreach (var item in NewControls.Methods.addItemForGenericClassFromResponse<Simple_Message>(res))
                        {
                            App.vt.addSimple_Message(item);
                        }
                    }
                }
                catch { }
            });
        }

        public Request ListRequest { get; set; }
        public Postman Postman { get; set; }
        public Type ItemType { get; set; }
        public bool IsPost
        {
            get { return (bool)GetValue(IsPostProperty); }
            set { SetValue(IsPostProperty, value); }
        }

        /// <summary>
        /// Built once in the constructor, so the SessionKey read here stays on the request for the
        /// page's lifetime. From and To each hold the pair of ids, both 0 here, in both orders. The
        /// results are ordered by _Id with direction 1.
        /// </summary>
        Request getSimpleMessageRequest()
        {
            int fromId = 0, toId = 0;

            Dictionary<string, object> bindings = new Dictionary<string, object>();
            bindings.Add("_Owner", 13);
            bindings.Add("_Group", groupId);

            int[] fromIds = { fromId, toId };
            int[] toIds = { toId, fromId };
            bindings.Add("From", fromIds);
            bindings.Add("To", toIds);

            string[] orderFields = { "_Id" }; int orderDirection = 1; int offSet = 0; int count = WillWantItemCount;
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"SessionKey", App.vt.getUser().SessionKey },
                {"Bindings", bindings },
                {"OrderFields", orderFields },
                {"OrderDirection", orderDirection },
                {"Offset", offSet },
                {"Count", count },
            };
            return new Request(248415499, parameters);
        }

        Request newMessageRequest(Simple_Message message)
        {
            // The message object itself is sent as the Bindings value.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"SessionKey", App.vt.getUser().SessionKey },
                {"Bindings", message },
            };
            return new Request(248414475, parameters);
        }

        private void sendImageTap_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Returns before BeginTap, so no EndTap pairing is needed on these paths.
                if (NewControls.Methods.CheckInternet(this)) return;
                if (NewControls.Methods.IsEntryEmpty(textBox1)) return;

                NewControls.Methods.BeginTap(ref IsTap);

                NewControls.Methods.playMp3Sound(Mp3Sounds.SendMessageSound);

                int fromId = 0, toId = 0;
                // The _Id is 0 until the server's Cuid replaces it after a successful send.
                // SendTime and ReadTime come from two separate getServerDate calls.
                messageWillSend = new Simple_Message { _Id = 0, _Owner = 13, Status = "Readed", SendTime = Methods.General.getServerDate(), ReadTime = Methods.General.getServerDate(), Text = textBox1.Text.Trim(), _Group = groupId, From = fromId, To = toId };
                // Fire and forget: the handler returns immediately and EndTap runs without waiting
                // for the send.
                sendMessageAsync(messageWillSend);
            }
            catch { }

            // Outside the try, so EndTap still runs when an exception was swallowed after
            // BeginTap.
            NewControls.Methods.EndTap(ref IsTap);
        }

        private void sendMessageAsync(Simple_Message messageWillSend)
        {
            // The send runs off the UI thread, and its list and entry changes are marshalled back
            // through BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                try
                {
                    Response res = await App.Postman().sendPackage(newMessageRequest(messageWillSend));

                    if (NewControls.Methods.IsNotResponseNull(res) && res.AffectedRows > 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            messageWillSend._Id = res.Cuid;
                            SpecificForProject.insertItem(items, messageWillSend, typeof(Simple_Message));
                            gotoScroll(messageWillSend);
                            // The entry is cleared only on success, so the text stays in place
                            // after a failed send.
                            textBox1.Text = "";
                        });
                    }
                }
                catch { }
            });
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Whitespace-only text counts as empty and dims the send image to 0.3.
                if (e.NewTextValue.Trim().Length > 0) sendImage.Opacity = 1;
                else sendImage.Opacity = 0.3;
            }
            catch { }
        }
    }
}
