/*
 * Shows a two-party chat thread in a ListView and keeps it in sync with the server through Postman
 * requests. The constructor sets which side is sending, builds the paged list request, marks
 * incoming messages read and calls firstLoadItems. firstLoadItems fills the first page, scrolls to
 * its end and then starts a one-second timer. Each tick runs message(), which asks for messages
 * starting from the newest known _Id, or from just before the oldest own Pending one, and merges
 * the reply in by _Id. Scrolling up to the fourth row pulls the next older page through loadItems,
 * guarded by IsPost and IsNotLastItemArrive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalnoNor.Core;
using GalnoNor.NewControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPageForIOS {

        /// <summary>
        /// The timer would otherwise keep polling the server after the page is gone. isLeft keeps
        /// a first load still on its way from starting it.
        /// </summary>
        protected override void OnDisappearing() {
            base.OnDisappearing();
            try {
                // Set before Stop, so it still holds when timer is null and Stop throws into the
                // empty catch.
                isLeft = true;
                timer.Stop();
            } catch { }
        }

        #region TimerMessage

        public bool IsSaveDataBase { get; set; } = true;

        /// <summary>
        /// Passed by reference to BeginTap and EndTap around a send.
        /// </summary>
        private bool IsTap;

        private bool isLeft;
        public bool IsHasImage { get; set; } = true;

        /// <summary>
        /// Cleared when a page returns fewer rows than WillWantItemCount; once false, loadItems
        /// sends no more requests for older messages.
        /// </summary>
        public bool IsNotLastItemArrive { get; set; } = true;

        /// <summary>
        /// Page size for every list request; the offset for older pages is the current item count,
        /// so 15 rows shown give Offset 15.
        /// </summary>
        public byte WillWantItemCount { get; set; } = 15;

        GalnoNor.Core.Member member;

        /// <summary>
        /// Holds the ObservableCollection&lt;Simple_Message&gt; created in firstLoadItems and set
        /// as listView1's items; typed as object because the SpecificForProject helpers take it by
        /// ref along with ItemType, and every other use casts it.
        /// </summary>
        Object items;

        /// <summary>
        /// Set once in the constructor and read by setMembersIds to decide which id is the sender.
        /// </summary>
        WhoFromWho whoFromWho;

        /// <summary>
        /// The item at index 3; when that row appears the user has scrolled close to the oldest
        /// loaded message, and loadItems runs.
        /// </summary>
        GalnoNor.Core.Simple_Message fourth;

        GalnoNor.Core.Simple_Message messageWillSend;


        /// <summary>
        /// Created only in firstLoadItems, so it is null until the first page has arrived.
        /// </summary>
        GalnoNor.NewControls.Timer timer;


        /// <summary>
        /// Arguments arrive as object and are converted; a null name or image, or a level Convert
        /// cannot turn into sbyte, throws, and the catch leaves the page with no list and no
        /// polling.
        /// </summary>
        public ChatPageForIOS(object _Id, object name, object image, object level) {
            InitializeComponent();

            try {

                Views.Methods.General.setHiddenMenuBadge(typeof(ChatPageForIOS));

                #region member

                member = new GalnoNor.Core.Member() {
                    _Id = Convert.ToInt32(_Id),
                    _Owner = 13,
                    Name = name.ToString(),
                    Image = image.ToString(),
                    Level = Convert.ToSByte(level),

                    Banned = "",
                    Certificated = "",
                    email = "",
                    Gender = "",
                    GSM = "",
                    Password = ""

                };

                Title = member.Name;

                #endregion

                #region defination

                // A zero id makes this side the signed-in user's MemberId writing to party 0; any
                // other id makes it party 0 writing to that member.
                if (member._Id == 0) {
                    whoFromWho = WhoFromWho.Member_Owner;
                }
                else {
                    whoFromWho = WhoFromWho.Owner_Member;
                }

                // Built once and reused: getFirstItems, firstLoadItems and loadItems only
                // overwrite its Offset and Count before each send.
                this.ListRequest = getSimpleMessageRequest();

                this.Postman = App.Postman();

                this.ItemType = typeof(GalnoNor.Core.Simple_Message);



                // Clearing the selection at once means rows never stay selected after a tap.
                listView1.ItemSelected += (a, b) => {
                    listView1.SelectedItem = null;
                };

                listView1.ItemAppearing += listView1_ItemAppearing;

                // Marks messages from the other party to this side as read, on a worker thread,
                // before the list loads.
                doItsMessageReaded();

                // Not awaited, so the constructor returns while the first page is fetched.
                firstLoadItems();

                #endregion

            }
            catch {

            }

        }



        /// <summary>
        /// Timer callback. An empty list retries the first page; otherwise it picks the starting id
        /// for getNewMessages. It returns true on every path, including after an exception.
        /// </summary>
        private Boolean message() {

            try {

                if (((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items).Count == 0) {
                    getFirstItems();
                } else {

                    int gönderenÜyeId = 0;
                    int gönderilenÜyeId = 0;
                    setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);

                    // Newest message in group 0 by _Id; rows with Status InLocal are skipped so
                    // they do not set the starting id.
                    var simple_Message = ((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items).Where(c => c._Group == 0 && c.Status != "InLocal").OrderByDescending(c => c._Id).FirstOrDefault();

                    

                    if (simple_Message != null) {

                        // When this side sent the newest message, the id passed is one below the
                        // oldest own Pending _Id, so the reply can include that message and the
                        // merge loop updates its Status. Example: newest 120, oldest Pending 117,
                        // id sent 116.
                        if (simple_Message.From == gönderenÜyeId && simple_Message.To == gönderilenÜyeId) {

                            var notCheckedSimpleMessage = ((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items).Where(c => c._Group == 0 && c.From == gönderenÜyeId && c.To == gönderilenÜyeId && c.Status == "Pending").OrderBy(c=>c._Id).FirstOrDefault();
                            if(notCheckedSimpleMessage != null) {
                                getNewMessages(notCheckedSimpleMessage._Id - 1);
                            }
                            else {
                                getNewMessages(simple_Message._Id);
                            }
                            

                        }
                        else {
                            // When the other party sent the newest message, own Pending rows are
                            // not looked for and the newest _Id is used.
                            getNewMessages(simple_Message._Id);
                        }

                    }

                }

            }
            catch {

            }


            return true;

        }


        /// <summary>
        /// Merges the reply by _Id: ids already in the list only take the server's Status, and
        /// unknown ones are inserted and scrolled to.
        /// </summary>
        async void getNewMessages(int id) {

            try {


                var res = await App.Postman().sendPackage(newSendMessagesListRequest(id));

                if (res.IsNotResponseNullOrContainerNull()) {


                    Boolean added = false;

                    var newCollection = (ObservableCollection<Simple_Message>)this.items;

                    object dbItemsOrContainer = null;
                    // The reply is read into a separate collection first, so it can be compared
                    // with what is shown before anything is inserted.
                    SpecificForProject.newObservableCollection(ref dbItemsOrContainer, ItemType);

                    SpecificForProject.fillItemsObservableCollection(res, ref dbItemsOrContainer, ItemType);

                    foreach (GalnoNor.Core.Simple_Message simpleMessage in ((ObservableCollection<GalnoNor.Core.Simple_Message>)dbItemsOrContainer)) {

                        var notCheckedSimpleMessage = newCollection.FirstOrDefault(c => c._Id == simpleMessage._Id);

                        if (notCheckedSimpleMessage != null) {

                            notCheckedSimpleMessage.Status = simpleMessage.Status;

                        }
                        else {

                            this.items.insertItem(simpleMessage, typeof(GalnoNor.Core.Simple_Message));

                            gotoScroll(simpleMessage);

                            added = true;

                        }

                    }

                    // New rows can include messages from the other party, so the read mark is sent
                    // again; a reply that only changed statuses sends nothing.
                    if (added) {

                        doItsMessageReaded();

                    }

                }

            }
            catch {

            }

        }

        /// <summary>
        /// Used by the timer while the list is still empty; same first page as firstLoadItems but
        /// without IsBusy, the end-of-history check or starting a timer.
        /// </summary>
        private async void getFirstItems() {

            try {



                Request request = this.ListRequest;
                request.Container["Offset"] = 0;
                request.Container["Count"] = this.WillWantItemCount;

                var res = await this.Postman.sendPackage(request);

                SpecificForProject.reverseFillItemsObservableCollection(res, ref this.items, this.ItemType);

                // LastOrDefault is null on an empty reply, and gotoScroll then does nothing.
                gotoScroll(((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items).Cast<object>().LastOrDefault());


            }
            catch {

            }


        }



        void listView1_ItemAppearing(object sender, ItemVisibilityEventArgs e) {

            try {


                // With no items and no page in flight there is nothing to page from.
                if (!IsPost && this.items.countObservableCollection(this.ItemType) == 0) {
                    return;
                }


                // A list with fewer than four items makes this index throw, and the catch ends the
                // handler without paging.
                fourth = ((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items)[3];

                if (e.Item.Equals(fourth)) {
                    loadItems();
                }


            }
            catch {

            }

        }

        /// <summary>
        /// Public async void: callers cannot await it, and any exception ends in the catch, which
        /// clears IsBusy.
        /// </summary>
        public async void firstLoadItems() {

            try {

                // IsVisible is bound to the reverse of IsBusy through ConverterBoolReverse, so the
                // page is hidden while the first page loads.
                Binding binding = new Binding("IsBusy", converter: new ConverterBoolReverse(), source: this);
                SetBinding(IsVisibleProperty, binding);

                // The collection is created and handed to listView1 before the request, so the
                // later fill goes into the list being shown.
                SpecificForProject.newObservableCollection(ref this.items, this.ItemType);

                this.items.setListViewItemsSourceObservableCollection(this.ItemType, listView1);


                this.IsBusy = true;

                Request request = this.ListRequest;
                request.Container["Offset"] = 0;
                request.Container["Count"] = this.WillWantItemCount;
                var res = await this.Postman.sendPackage(request);

                // Same end-of-history rule as in loadItems: fewer rows than asked for means there
                // is nothing older. Without a reply the list stays empty and polling asks for the
                // first page again.
                if (res != null && res.AffectedRows < this.WillWantItemCount) {
                    IsNotLastItemArrive = false;
                }

                SpecificForProject.reverseFillItemsObservableCollection(res, ref this.items, this.ItemType);

                gotoScroll(((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items).Cast<object>().LastOrDefault());

                this.IsBusy = false;

                // Polling starts only after the first page has been loaded, so message() sees a
                // filled list from the first tick, and not once the page has left.
                if (!isLeft) {
                    timer = new GalnoNor.NewControls.Timer(1, message);
                    timer.Start();
                }

            }
            catch {
                this.IsBusy = false;
            }

        }


        /// <summary>
        /// Scrolls so ob sits at the bottom edge, without animation; null is ignored and any error
        /// from ScrollTo is swallowed.
        /// </summary>
        private void gotoScroll(object ob) {

            try {
                if (ob != null) {
                    listView1.ScrollTo(ob, position: ScrollToPosition.End, animated: false);
                }
            }
            catch {

            }

        }


        private async void loadItems() {

            try {

                // While an older page is on its way, no second request goes out for the same
                // offset.
                if (IsNotLastItemArrive && !IsPost) {

                    this.IsPost = true;

                    // Count before the fill, used afterwards to find where to scroll.
                    int oldTotalItem = ((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items).Count;

                    Request request = this.ListRequest;
                    // With 15 rows shown, Offset is 15, skipping the rows already loaded.
                    request.Container["Offset"] = this.items.countObservableCollection(this.ItemType);
                    request.Container["Count"] = this.WillWantItemCount;
                    var res = await this.Postman.sendPackage(request);

                    // A null reply throws here; the catch then resets IsPost so paging can be
                    // tried again.
                    if (res.AffectedRows < this.WillWantItemCount) {
                        IsNotLastItemArrive = false;
                    }

                    SpecificForProject.reverseFillItemsObservableCollection(res, ref this.items, this.ItemType);


                    if (res.AffectedRows > 0) {

                        var total = ((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items).Count;

                        // Example: 15 rows before and 25 after give index 10.
                        gotoScroll(((ObservableCollection<GalnoNor.Core.Simple_Message>)this.items)[total - oldTotalItem]);
                    }

                    // Reset only after the fill and scroll, so ItemAppearing events raised by the
                    // new rows cannot start a second request.
                    this.IsPost = false;
                }

            }
            catch {
                this.IsPost = false;
            }

        }

        private void saveDatabase(Response res) {

            Task.Run(() => {

                try {

                    if (IsSaveDataBase) {
                        foreach (var simpleMessage in res.addItemForGenericClassFromResponse<Simple_Message>()) {
                            App.vt.addSimple_Message(simpleMessage);
                        }
                    }

                }
                catch {

                }

                return;
            });

        }

        #endregion


        public Request ListRequest { get; set; }

        public Postman Postman { get; set; }

        /// <summary>
        /// Passed to the SpecificForProject helpers as the element type of items.
        /// </summary>
        public System.Type ItemType { get; set; }

        public static readonly BindableProperty IsPostProperty =
            BindableProperty.Create(
                propertyName: "IsPost",
                returnType: typeof(bool),
                declaringType: typeof(ChatPageForAndroid),
                defaultValue: default(bool),
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Bindable property; true while loadItems has a request out, and read by the ItemAppearing
        /// handler.
        /// </summary>
        public bool IsPost {
            get { return (bool)GetValue(IsPostProperty); }
            set { SetValue(IsPostProperty, value); }
        }


        /// <summary>
        /// Matches both directions of the conversation: From may be either party and To either
        /// party, ordered by _Id. Example: sender 0 and recipient 42 give From {0, 42} and To {42,
        /// 0}.
        /// </summary>
        private Request getSimpleMessageRequest() {

            int gönderenÜyeId = 0;
            int gönderilenÜyeId = 0;
            setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);


            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("_Owner", 13);
            int[] dizi = { gönderenÜyeId, gönderilenÜyeId };
            int[] dizi2 = { gönderilenÜyeId, gönderenÜyeId };
            conditions.Add("From", dizi);
            conditions.Add("To", dizi2);
            string[] orderFields = { "_Id" };

            Dictionary<string, object> container = new Dictionary<string, object>();
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", conditions);
            container.Add("OrderFields", orderFields);
            container.Add("OrderDirection", 1);
            container.Add("Offset", 0);
            container.Add("Count", this.WillWantItemCount);

            return new Request(248415499, container);
        }


        /// <summary>
        /// The message object itself goes in as Bindings.
        /// </summary>
        private Request newMessageRequest(GalnoNor.Core.Simple_Message message) {

            Dictionary<string, object> container = new Dictionary<string, object>();
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", message);

            return new Request(248414475, container);
        }

        /// <summary>
        /// The ids are passed to setMembersIds swapped, so From is the other party and To is this
        /// side, which selects messages received here. Fields lists four of the bindings; Status is
        /// the one binding not in that list.
        /// </summary>
        private Request doMessageReadedRequest() {

            int gönderenÜyeId = 0;
            int gönderilenÜyeId = 0;
            int _Group = 0;
            setMembersIds(ref gönderilenÜyeId, ref gönderenÜyeId);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("_Owner", 13);
            conditions.Add("_Group", _Group);
            conditions.Add("From", gönderenÜyeId);
            conditions.Add("To", gönderilenÜyeId);
            conditions.Add("Status", "Readed");

            string[] fields = { "_Owner", "_Group", "From", "To" };

            Dictionary<string, object> container = new Dictionary<string, object>();
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", conditions);
            container.Add("Fields", fields);

            return new Request(248414731, container);
        }


        /// <summary>
        /// Same two-way conditions as the list request, limited to group 0, with the starting
        /// message id sent as Identity.
        /// </summary>
        private Request newSendMessagesListRequest(int id) {

            int gönderenÜyeId = 0;
            int gönderilenÜyeId = 0;
            int _Group = 0;
            setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);


            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("_Owner", 13);
            conditions.Add("_Group", _Group);
            int[] dizi = { gönderenÜyeId, gönderilenÜyeId };
            int[] dizi2 = { gönderilenÜyeId, gönderenÜyeId };
            conditions.Add("From", dizi);
            conditions.Add("To", dizi2);

            Dictionary<string, object> container = new Dictionary<string, object>();
            container.Add("SessionKey", App.vt.getUser().SessionKey);
            container.Add("Bindings", conditions);
            container.Add("Identity", id);

            return new Request(248430623, container);
        }



        /// <summary>
        /// Fire and forget on a worker thread; a failure is swallowed and nothing is retried until
        /// new rows arrive again.
        /// </summary>
        private void doItsMessageReaded() {

            Task.Run(async () => {

                try {


                    await App.Postman().sendPackage(doMessageReadedRequest());


                }
                catch {

                }

                return;

            });

        }


        /// <summary>
        /// Returns early when CheckInternet reports true or the box is empty; BeginTap is reached
        /// only after both checks, so EndTap always pairs with it.
        /// </summary>
        private void sendImageTap_Tapped(object sender, EventArgs e) {

            try {

                if (NewControls.Methods.CheckInternet(this)) {
                    return;
                }

                if (NewControls.Methods.IsEntryEmpty(new Entry[] { textBox1 })) {
                    return;
                }

                NewControls.Methods.BeginTap(ref IsTap);

                int gönderenÜyeId = 0;
                int gönderilenÜyeId = 0;
                int _Group = 0;
                setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);

                // SendTime and ReadTime both get the server date at the moment of sending.
                DateTime sendTime = Views.Methods.General.getServerDate();

                messageWillSend = new Simple_Message() {

                    _Id = 0,
                    _Owner = 13,

                    Status = "Pending",
                    SendTime = sendTime,
                    ReadTime = sendTime,
                    Text = textBox1.Text.Trim(),

                    _Group = _Group,
                    From = gönderenÜyeId,
                    To = gönderilenÜyeId



                };

                // The box is cleared before the request goes out. The message is not added to the
                // list here; it appears once the one-second poll brings it back from the server. A
                // failed send puts the text back in the box.
                textBox1.Text = "";


                sendMessageAsync(messageWillSend);


            }
            catch {

            }

            NewControls.Methods.EndTap(ref IsTap);
        }





        /// <summary>
        /// Runs on a worker thread, so the tap handler returns at once. A failed send puts the
        /// text back in the box.
        /// </summary>
        private void sendMessageAsync(GalnoNor.Core.Simple_Message messageWillSend) {

            Task.Run(async () => {

                try {


                    var res = await App.Postman().sendPackage(newMessageRequest(messageWillSend));
                    // A null reply or container, or zero affected rows, counts as failure; the
                    // text is put back through the main thread because this code runs on a worker.
                    if (!res.IsNotResponseNullOrContainerNull() || res.AffectedRows == 0)
                        Device.BeginInvokeOnMainThread(() => textBox1.Text = messageWillSend.Text);

                }
                catch {

                }

                return;

            });

        }




        /// <summary>
        /// The send image is dimmed to 0.3 while the box holds only whitespace, the same trim the
        /// tap handler applies before its empty check.
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e) {

            try {


                if (e.NewTextValue.Trim().Length > 0) {
                    sendImage.Opacity = 1;
                }
                else {
                    sendImage.Opacity = 0.3;
                }

            }
            catch {

            }

        }

        private void textBox1_Focused(object sender, FocusEventArgs e) {
        }

        private void textBox1_Unfocused(object sender, FocusEventArgs e) {

        }


        /// <summary>
        /// Sets both ids for the current direction. The default case leaves them as the caller
        /// passed them, which is 0 at every call here. Example: member 42 gives 0 and 42; member 0
        /// gives the signed-in MemberId and 0.
        /// </summary>
        private void setMembersIds(ref int gönderenÜyeId, ref int gönderilenÜyeId) {

            try {

                switch (whoFromWho) {
                    case WhoFromWho.Owner_Member:
                        gönderenÜyeId = 0;
                        gönderilenÜyeId = member._Id;
                        break;
                    case WhoFromWho.Member_Owner:
                        gönderenÜyeId = App.vt.getUser().MemberId;
                        gönderilenÜyeId = 0;
                        break;
                    default:
                        break;
                }

            }
            catch {

            }

        }
    }
}
