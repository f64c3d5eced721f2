/*
 * Shows one group's chat messages in a list that loads from the server in pages, and posts new
 * text messages to that group. The constructor builds the shared ListRequest and hooks the list
 * events, then firstLoadItems fetches the first page and scrolls to its last item. When the item
 * at index 3 comes into view, loadItems asks for the next page, using the current item count as
 * the offset. IsPost keeps requests from overlapping, and IsNotLastItemArrive ends paging once a
 * short page arrives. A send builds a Simple_Message from the entry, posts it on a background
 * task, and adds it to the list on the main thread only after the server accepts it.
 */
using GalnoNor.Core;
using GalnoNor.NewControls;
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
    public partial class GroupChatPageForIOS : ContentPage
    {
        public bool IsSaveDataBase { get; set; } = true;
        public bool IsHasImage { get; set; } = true;
        /// <summary>
        /// Cleared once a page returns fewer rows than WillWantItemCount, and loadItems sends
        /// nothing after that.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;
        /// <summary>
        /// Page size, sent as Count and compared with AffectedRows. For example, 15 asked and 9
        /// returned means the end was reached.
        /// </summary>
        public byte WillWantItemCount { get; set; } = 15;
        private int groupId;
        /// <summary>
        /// Held as object because SpecificForProject creates it through ref. Every local use casts
        /// it to ObservableCollection&lt;Simple_Message&gt;.
        /// </summary>
        private object items;
        private Simple_Message fourth;
        private Simple_Message messageWillSend;
        /// <summary>
        /// Passed by ref to BeginTap and EndTap around a send.
        /// </summary>
        private bool IsTap;

        public GroupChatPageForIOS(Object groupId, Object groupName)
        {
            InitializeComponent();
            try
            {
                this.Title = string.Format("{0} {1}", groupName.ToString(), Language.Res.GroupExtra);
                this.groupId = Convert.ToInt32(groupId);
                // Must run after groupId is assigned, because getSimpleMessageRequest copies
                // this.groupId into the request's Bindings.
                ListRequest = getSimpleMessageRequest();
                Postman = App.Postman();
                ItemType = typeof(Simple_Message);
                this.listView1.ItemSelected += delegate (object a, SelectedItemChangedEventArgs b)
                {
                    // Clearing the selection at once keeps a tapped row from staying selected, so
                    // the same row can raise ItemSelected again.
                    this.listView1.SelectedItem = null;
                };
                this.listView1.ItemAppearing += listView1_ItemAppearing;
                firstLoadItems();
            }
            catch
            {
            }
        }
        /// <summary>
        /// If the list holds fewer than four items, the index-3 lookup throws and the catch drops
        /// it, so nothing loads.
        /// </summary>
        private void listView1_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                if (!IsPost && SpecificForProject.countObservableCollection(items, ItemType) == 0)
                {
                    return;
                }
                this.fourth = (items as ObservableCollection<Simple_Message>)[3];
                if (e.Item.Equals(fourth))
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
                // Binds this page's IsVisible to its own IsBusy through ConverterBoolReverse, so
                // setting IsBusy below also drives visibility.
                this.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.Default, new ConverterBoolReverse(), null, null, this));
                // A new collection is created and set as ItemsSource before the response fills it,
                // so the list shows whatever is added to it.
                SpecificForProject.newObservableCollection(ref this.items, this.ItemType);
                SpecificForProject.setListViewItemsSourceObservableCollection(this.items, this.ItemType, this.listView1);
                this.IsBusy = true;
                // req is the same object as ListRequest, so these writes change the shared
                // request. loadItems later overwrites Offset and Count.
                Request req = this.ListRequest;
                req.Container["Offset"] = 0;
                req.Container["Count"] = WillWantItemCount;
                Response res = await this.Postman.sendPackage(req);
                if (res.AffectedRows < this.WillWantItemCount)
                {
                    this.IsNotLastItemArrive = false;
                }
                SpecificForProject.reverseFillItemsObservableCollection(res, ref this.items, this.ItemType);
                // LastOrDefault gives null on an empty result, and gotoScroll ignores null.
                gotoScroll((items as ObservableCollection<Simple_Message>).Cast<object>().LastOrDefault());
                this.IsBusy = false;
            }
            catch
            {
                // A failed first load, such as no reply, still shows the page.
                this.IsBusy = false;
            }
        }
        private void gotoScroll(object ob)
        {
            try
            {
                if (ob != null)
                {
                    this.listView1.ScrollTo(ob, ScrollToPosition.End, false);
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
                // While an older page is on its way, no second request goes out for the same
                // offset.
                if (IsNotLastItemArrive && !IsPost)
                {
                    IsPost = true;
                    // Taken before the fill so the number of added rows can be worked out below.
                    int oldTotalItem = (items as ObservableCollection<Simple_Message>).Count;
                    Request req = ListRequest;
                    // The offset equals the number of items already held. With 30 loaded, this
                    // asks for Offset 30 and Count 15.
                    req.Container["Offset"] = SpecificForProject.countObservableCollection(items, ItemType);
                    req.Container["Count"] = WillWantItemCount;
                    Response res = await Postman.sendPackage(req);
                    if (res.AffectedRows < WillWantItemCount)
                    {
                        IsNotLastItemArrive = false;
                    }
                    SpecificForProject.reverseFillItemsObservableCollection(res, ref items, ItemType);
                    if (res.AffectedRows > 0)
                    {
                        int newTotalItem = (items as ObservableCollection<Simple_Message>).Count;
                        // The index is the number of rows just added. Example: 15 held and 12
                        // arrive, giving 27 in total, so the list scrolls to items[27 - 15] =
                        // items[12].
                        gotoScroll((items as ObservableCollection<Simple_Message>)[newTotalItem - oldTotalItem]);
                    }
                    IsPost = false;
                }
            }
            catch
            {
                // Resetting here lets a later ItemAppearing try again after a failed request.
                IsPost = false;
            }
        }
        /// <summary>
        /// Runs on the thread pool. When IsSaveDataBase is set, it turns the response into
        /// Simple_Message objects and passes each one to App.vt.addSimple_Message. Errors are
        /// dropped.
        /// </summary>
        private void saveDatabase(Response res)
        {
            Task.Run(() =>
            {
                try
                {
                    if (this.IsSaveDataBase)
                    {
                        foreach (var item in NewControls.Methods.addItemForGenericClassFromResponse<Simple_Message>(res))
                        {
                            App.vt.addSimple_Message(item);
                        }
                    }
                }
                catch
                {
                }
            });
        }
        public Request ListRequest { get; set; }
        public Postman Postman { get; set; }
        public Type ItemType { get; set; }
        /// <summary>
        /// A bindable property, so IsPost can take part in two-way bindings.
        /// </summary>
        public static readonly BindableProperty IsPostProperty = BindableProperty.Create("IsPost", typeof(bool), typeof(ChatPageForAndroid), defaultBindingMode: BindingMode.TwoWay, defaultValue: false);
        public bool IsPost
        {
            set { SetValue(IsPostProperty, value); }
            get { return (bool)GetValue(IsPostProperty); }
        }
        /// <summary>
        /// Builds the paged list request. Bindings filter on _Owner, _Group and the From/To pairs,
        /// rows are ordered by _Id with OrderDirection 1, and Offset and Count hold first-page
        /// values that the loaders overwrite.
        /// </summary>
        private Request getSimpleMessageRequest()
        {
            int IsOwner = 0;
            int IsNotOwner = 0;
            Dictionary<string, object> Bindings = new Dictionary<string, object>()
            {
                {"_Owner", 13},
                {"_Group", this.groupId},
                {"From", new int[] { IsOwner, IsNotOwner }},
                {"To", new int[] {IsNotOwner, IsOwner}},
            };
            string[] orderFields = new string[] { "_Id" };
            Dictionary<string, object> Container = new Dictionary<string, object>()
            {
                { "SessionKey", App.vt.getUser().SessionKey },
                { "Bindings", Bindings },
                { "OrderFields", orderFields },
                { "OrderDirection", 1 },
                { "Offset", 0 },
                { "Count", WillWantItemCount },
            };
            return new Request(248415499, Container);
        }
        private Request newMessageRequest(Simple_Message message)
        {
            // The new message object itself goes out as Bindings, together with the user's
            // SessionKey.
            Dictionary<string, object> Container = new Dictionary<string, object>()
            {
                { "SessionKey", App.vt.getUser().SessionKey },
                { "Bindings", message },
            };
            return new Request(248414475, Container);
        }
        private void sendImageTap_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Stops early when CheckInternet returns true, and also when the entry is empty.
                if (NewControls.Methods.CheckInternet(this))
                {
                    return;
                }
                if (NewControls.Methods.IsEntryEmpty(textBox1))
                {
                    return;
                }
                NewControls.Methods.BeginTap(ref IsTap);
                int IsOwner = 0;
                int IsNotOwner = 0;
                this.messageWillSend = new Simple_Message()
                {
                    _Id = 0,
                    _Owner = 13,
                    Status = "Readed",
                    SendTime = Views.Methods.General.getServerDate(),
                    ReadTime = Views.Methods.General.getServerDate(),
                    Text = textBox1.Text.Trim(),
                    _Group = this.groupId,
                    From = IsOwner,
                    To = IsNotOwner
                };
                // sendMessageAsync returns without waiting for the server, so EndTap runs before
                // the reply comes back.
                sendMessageAsync(this.messageWillSend);
            }
            catch
            {
            }
            // Placed after the try block so the tap state is released even when building the
            // message throws.
            NewControls.Methods.EndTap(ref IsTap);
        }
        /// <summary>
        /// Posts the message away from the UI thread. The UI changes are marshalled back with
        /// BeginInvokeOnMainThread because items and textBox1 belong to the page.
        /// </summary>
        private void sendMessageAsync(Simple_Message messageWillSend)
        {
            Task.Run(async () =>
            {
                try
                {
                    Response res = await App.Postman().sendPackage(this.newMessageRequest(messageWillSend));
                    // The message is added only when a non-null response reports affected rows. On
                    // failure the text stays in the entry box.
                    if (NewControls.Methods.IsNotResponseNull(res) && res.AffectedRows>0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The server's Cuid replaces the placeholder _Id of 0 before the item
                            // goes into the list.
                            messageWillSend._Id = res.Cuid;
                            SpecificForProject.insertItem(items, messageWillSend, typeof(Simple_Message));
                            this.gotoScroll(messageWillSend);
                            this.textBox1.Text = "";
                        });
                    }
                }
                catch
                {
                }
            });
        }

        /// <summary>
        /// Sets the send icon to full opacity when the text has any non-whitespace character, and
        /// to 0.3 otherwise. A null NewTextValue throws and is caught.
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                if (e.NewTextValue.Trim().Length > 0)
                {
                    sendImage.Opacity = 1;
                }
                else
                {
                    sendImage.Opacity = 0.3;
                }
            }
            catch
            {
            }
        }
    }
}
