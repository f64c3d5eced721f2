/*
 * Runs a two-party chat screen backed by server requests, where one side always has id 0. The
 * constructor fixes the direction of the chat from the given id, builds the list request and hooks
 * the list events, then marks incoming messages read and starts firstLoadItems. firstLoadItems
 * fills the first page and starts a one-second timer that calls message. Each tick either reloads
 * the first page or asks for messages past a known id, merging status changes and new rows into
 * the shared items collection. Reaching the fourth row loads an older page through loadItems, and
 * tapping send posts a Pending message without adding it to the list locally.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalnoNor.Core;
using GalnoNor.NewControls;
using GalnoNor.Services;
using GalnoNor.Views.Helper;
using GalnoNor.Views.Methods;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChatPageForAndroid : ContentPage
	{
		/// <summary>
		/// Built in the constructor; only _Id, Name, Image and Level come from the arguments, and
		/// the string fields are set to empty.
		/// </summary>
		Member member;
		/// <summary>
		/// Holds the ObservableCollection&lt;Simple_Message&gt; that is set as the list's source;
		/// it is kept as object and passed by ref, together with ItemType, to the
		/// SpecificForProject helpers, and every other method casts it back.
		/// </summary>
		object items;
		/// <summary>
		/// Set once in the constructor and read by setMembersIds to decide which id is the sender
		/// and which is the recipient.
		/// </summary>
		WhoFromWho whoFromWho;
		/// <summary>
		/// The row at index 3 of items, read again each time a row appears.
		/// </summary>
		Simple_Message fourth;
		Simple_Message messageWillSend;
		GalnoNor.NewControls.Timer timer;
		/// <summary>
		/// Passed by ref to BeginTap and EndTap around a send.
		/// </summary>
		bool IsTap;
		bool isLeft;


		/// <summary>
		/// This stops the one-second polling when the page leaves the screen. timer is null if the
		/// first load has not reached its creation yet, and the catch covers that; isLeft then
		/// keeps the first load from starting it.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			try
			{
				isLeft = true;
				timer.Stop();
			}
			catch (Exception)
			{}
		}

		public bool IsSaveDataBase { get; set; } = true;
		public bool IsHasImage { get; set; } = true;
		/// <summary>
		/// Becomes false once a page brings fewer than WillWantItemCount rows; loadItems then sends
		/// no more requests.
		/// </summary>
		public bool IsNotLastItemArrive { get; set; } = true;
		/// <summary>
		/// Page size for every list request; as a byte it cannot exceed 255.
		/// </summary>
		public byte WillWantItemCount { get; set; } = 15;


		public ChatPageForAndroid(object _Id, object name, object image, object level)
		{
			InitializeComponent();

			try
			{
				Methods.General.setHiddenMenuBadge(typeof(ChatPageForAndroid));
				NewControls.Methods.addTapGestureRecognizerReturnBack(image1, Navigation);

				member = new Member
				{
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
					Password = "",

				};

				// With _Id 0 the current user writes to side 0 (Member_Owner); with any other id,
				// side 0 writes to that member (Owner_Member).
				if (member._Id == 0)
				{
					whoFromWho = WhoFromWho.Member_Owner;
					image2.Source = "profilicon.png";
				}
				else
				{
					whoFromWho = WhoFromWho.Owner_Member;
					image2.Source = Methods.General.getPathBigImage(member.Image);
				}

				label1.NewText = name.ToString();

				// Must follow the whoFromWho assignment, because getSimpleMessageRequest reads it
				// through setMembersIds; later loads reuse this one Request object and only
				// overwrite Offset and Count.
				ListRequest = getSimpleMessageRequest();
				Postman = App.Postman();
				ItemType = typeof(Simple_Message);

				// Clearing the selection at once means a tapped row never stays selected.
				listView1.ItemSelected += delegate
				{listView1.SelectedItem = null;};

				listView1.ItemAppearing += listView1_ItemAppearing;

				// Runs without waiting, so first loading does not depend on the read update.
				doItsMessageReaded();
				firstLoadItems();
			}
			catch (Exception)
			{}
		}




		/// <summary>
		/// Timer callback that decides how to catch up with the server. With an empty list it asks
		/// for the first page again; otherwise it asks for messages past an id taken from the
		/// newest server-side row.
		/// </summary>
		private bool message()
		{
			try
			{
				var messages = (ObservableCollection<Simple_Message>)items;
				if (messages.Count == 0)
				{
					getFirstItems();
				}
				else
				{
					int gönderenÜyeId = 0; int gönderilenÜyeId = 0;
					setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);
					// Newest row in group 0 whose status is not InLocal, by highest _Id.
					var son = messages.Where(k => k._Group == 0 && k.Status != "InLocal")
						.OrderByDescending(x => x._Id).FirstOrDefault();

					if (son != null)
					{
						// When the newest row is this side's own, the request starts just before
						// the oldest of its Pending rows so their changed status is fetched again;
						// for example, Pending ids 41 and 42 give getNewMessages(40).
						if (son.From == gönderenÜyeId && son.To == gönderilenÜyeId)
						{
							var son2 = messages.Where(k => k._Group == 0 && k.From == gönderenÜyeId && k.To == gönderilenÜyeId && k.Status == "Pending")
								.OrderBy(x => x._Id).FirstOrDefault();

							if (son2 != null)
							{
								getNewMessages(son2._Id - 1);
							}
							else
							{
								getNewMessages(son._Id);
							}
						}
						else
						{
							getNewMessages(son._Id);
						}
					}
				}
			}
			catch (Exception)
			{}


			return true;
		}

		/// <summary>
		/// Fetches rows after id in both directions and merges them into items by _Id: a known id
		/// only takes the new Status, and an unknown one is inserted and scrolled to.
		/// </summary>
		async void getNewMessages(int id)
		{
			try
			{
				var rs = await App.Postman().sendPackage(newSendMessagesListRequest(id));
				if (rs.IsNotResponseNullOrContainerNull())
				{
					bool add = false;
					var messages = (ObservableCollection<Simple_Message>)items;

					object newItems = null;
					NewControls.SpecificForProject.newObservableCollection(ref newItems, ItemType);
					NewControls.SpecificForProject.fillItemsObservableCollection(rs, ref newItems, ItemType);

					foreach (var item in ((ObservableCollection<Simple_Message>)newItems))
					{
						var exItem = messages.FirstOrDefault(c => c._Id == item._Id);

						if (exItem != null)
						{
							exItem.Status = item.Status;
						}
						else
						{
							NewControls.SpecificForProject.insertItem(items, item, typeof(Simple_Message));
							gotoScroll(item);
							add = true;
						}
					}

					// New rows can come from the other side, so inserting any of them marks the
					// conversation read again.
					if (add)
					{
						doItsMessageReaded();
					}
				}
			}
			catch (Exception)
			{}
		}

		/// <summary>
		/// Same first-page request as firstLoadItems, but it does not touch IsBusy or
		/// IsNotLastItemArrive.
		/// </summary>
		async void getFirstItems()
		{
			try
			{
				var request = this.ListRequest;
				request.Container["Offset"] = 0;
				request.Container["Count"] = WillWantItemCount;
				var rs = await Postman.sendPackage(request);
				NewControls.SpecificForProject.reverseFillItemsObservableCollection(rs, ref items, ItemType);
				gotoScroll(((ObservableCollection<Simple_Message>)items).Cast<object>().LastOrDefault());
			}
			catch (Exception)
			{}
		}

		void listView1_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			try
			{
				// Returns only when no load is running and the list is empty. With fewer than four
				// rows the index 3 read throws, and the catch ends the handler.
				if (IsPost == false && NewControls.SpecificForProject.countObservableCollection(items, ItemType) == 0)
				{return;}

				fourth = ((ObservableCollection<Simple_Message>)items)[3];

				if (e.Item.Equals(fourth))
				{
					loadItems();
				}
			}
			catch (Exception)
			{}
		}

		public async void firstLoadItems()
		{
			try
			{
				// Binds the page's own IsVisible to the reverse of IsBusy, so the page is hidden
				// while the first page loads.
				BindingBase binding = new Binding("IsBusy", BindingMode.Default, new ConverterBoolReverse(), null, null, this);
				SetBinding(IsVisibleProperty, binding);  

				NewControls.SpecificForProject.newObservableCollection(ref items, ItemType);
				NewControls.SpecificForProject.setListViewItemsSourceObservableCollection(items, ItemType, listView1);

				IsBusy = true;
				var request = this.ListRequest;
				request.Container["Offset"] = 0;
				request.Container["Count"] = WillWantItemCount;
				var rs = await Postman.sendPackage(request);
				// Same last-page rule as in loadItems: a first page shorter than 15 rows means the
				// whole conversation is loaded. Without a reply the list stays empty and polling
				// asks for the first page again.
				if (rs != null && rs.AffectedRows < WillWantItemCount)
				{
					IsNotLastItemArrive = false;
				}

				NewControls.SpecificForProject.reverseFillItemsObservableCollection(rs, ref items, ItemType);
				gotoScroll(((ObservableCollection<Simple_Message>)items).Cast<object>().LastOrDefault());
				IsBusy = false;

				// message runs every second. It always returns true, so the timer keeps going
				// until OnDisappearing stops it, and it does not start once the page has left.
				if (!isLeft)
				{
					timer = new GalnoNor.NewControls.Timer(1, message);
					timer.Start();
				}
			}
			catch (Exception)
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Scrolls without animation so that ob sits at the end of the view; a null ob, as from an
		/// empty list, is skipped.
		/// </summary>
		void gotoScroll(object ob)
		{
			try
			{
				if (ob != null)
				{
					listView1.ScrollTo(ob, ScrollToPosition.End, false);
				}
			}
			catch (Exception)
			{}
		}

		async void loadItems()
		{
			try
			{
				// While an older page is on its way, no second request goes out for the same offset.
				if (IsNotLastItemArrive && !IsPost)
				{
					IsPost = true;
					int oldTotalItem = ((ObservableCollection<Simple_Message>)items).Count;
					var request = this.ListRequest;
					request.Container["Offset"] = NewControls.SpecificForProject.countObservableCollection(items, ItemType);
					request.Container["Count"] = WillWantItemCount;
					var rs = await Postman.sendPackage(request);

					// A null reply throws here, and the catch resets IsPost so a later appearance
					// can try again.
					if (rs.AffectedRows < WillWantItemCount)
					{
						IsNotLastItemArrive = false;
					}

					NewControls.SpecificForProject.reverseFillItemsObservableCollection(rs, ref items, ItemType);


					if (rs.AffectedRows > 0)
					{
						int total = ((ObservableCollection<Simple_Message>)items).Count;
						// The index equals the growth of the list; for example, 15 old rows and 10
						// new rows give total 25 and index 10.
						gotoScroll(((ObservableCollection<Simple_Message>)items)[total - oldTotalItem]);
					}
					IsPost = false;
				}
			}
			catch (Exception)
			{
				IsPost = false;
			}
		}

		void saveDatabase(Response res)
		{
			Task.Run(() =>
			{
				try
				{
					if (IsSaveDataBase)
					{
						foreach (var item in res.addItemForGenericClassFromResponse<Simple_Message>())
						{
							App.vt.addSimple_Message(item);
						}
					}
				}
				catch (Exception) { }
			});
		}


		public Request ListRequest { get; set; }

		public Postman Postman { get; set; }

		public Type ItemType { get; set; }
		#region Binding

		/// <summary>
		/// OneWay bindable flag, false by default, that marks an older-page request in flight.
		/// </summary>
		public static readonly BindableProperty IsPostProperty =
			BindableProperty.Create("IsPost", typeof(bool), typeof(ChatPageForAndroid), false, BindingMode.OneWay);

		public bool IsPost
		{
			get { return (bool)GetValue(IsPostProperty); }
			set { SetValue(IsPostProperty, value); }
		}

		#endregion



		/// <summary>
		/// Lists both directions of the conversation by putting the two ids in From and To in
		/// opposite orders, sorted by _Id.
		/// </summary>
		Request getSimpleMessageRequest()
		{
			int gönderenÜyeId = 0; int gönderilenÜyeId = 0;
			setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);

			Dictionary<string, object> bindings = new Dictionary<string, object> { };
			bindings.Add("_Owner", 13);
			int[] fromIds = { gönderenÜyeId, gönderilenÜyeId };
			int[] toIds = { gönderilenÜyeId, gönderenÜyeId };
			bindings.Add("From", fromIds);
			bindings.Add("To", toIds);

			string[] orderFields = { "_Id" };

			Dictionary<string, object> container = new Dictionary<string, object> { };
			container.Add("SessionKey", App.vt.getUser().SessionKey);
			container.Add("Bindings", bindings);
			container.Add("OrderFields", orderFields);
			container.Add("OrderDirection", 1);
			container.Add("Offset", 0);
			container.Add("Count", WillWantItemCount);

			return new Request(248415499, container);
		}

		Request newMessageRequest(Simple_Message message)
		{
			Dictionary<string, object> container = new Dictionary<string, object>
				{
					{ "SessionKey", App.vt.getUser().SessionKey },
					{ "Bindings", message },
				};

			return new Request(248414475, container);
		}

		Request doMessageReadedRequest()
		{
			int gonderenUyeId = 0, gonderilenUyeId = 0, grup = 0;
			// The ids are passed in swapped order here, so From becomes the other side and To
			// becomes this side; this marks messages sent to this side as Readed. Status is the
			// only binding left out of Fields.
			setMembersIds(ref gonderilenUyeId, ref gonderenUyeId);

			Dictionary<string, object> bindings = new Dictionary<string, object> {
					{ "_Owner", 13 },
					{ "_Group",grup },
					{ "From", gonderenUyeId },
					{ "To", gonderilenUyeId },
					{ "Status", "Readed" },
				};

			string[] fields = { "_Owner", "_Group", "From", "To" };

			Dictionary<string, object> container = new Dictionary<string, object> {
					{ "SessionKey", App.vt.getUser().SessionKey },
					{ "Bindings", bindings },
					{ "Fields", fields },
				};

			return new Request(248414731, container);
		}

		/// <summary>
		/// Same two-way filter as the list request, limited to group 0, with id passed as Identity.
		/// </summary>
		Request newSendMessagesListRequest(int id)
		{
			int gönderenÜyeId = 0; int gönderilenÜyeId = 0, grup = 0;
			setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);

			Dictionary<string, object> bindings = new Dictionary<string, object> { };
			bindings.Add("_Owner", 13);
			bindings.Add("_Group", grup);
			int[] fromIds = { gönderenÜyeId, gönderilenÜyeId };
			int[] toIds = { gönderilenÜyeId, gönderenÜyeId };
			bindings.Add("From", fromIds);
			bindings.Add("To", toIds);

			Dictionary<string, object> container = new Dictionary<string, object> { };
			container.Add("SessionKey", App.vt.getUser().SessionKey);
			container.Add("Bindings", bindings);
			container.Add("Identity", id);

			return new Request(248430623, container);
		}

		void doItsMessageReaded()
		{
			// Runs off the UI thread, and the reply is ignored.
			Task.Run(async () =>
			{
				try
				{
					await App.Postman().sendPackage(doMessageReadedRequest());
				}
				catch (Exception)
				{}
			});
		}

		void sendImageTap_Tapped(object sender, EventArgs e)
		{
			try
			{
			// Returns when CheckInternet gives true, and also when the entry is empty; both
			// returns happen before BeginTap.
			if (NewControls.Methods.CheckInternet(this))
			{return;}
			if (NewControls.Methods.IsEntryEmpty(textBox1))
			{return;}
			NewControls.Methods.BeginTap(ref IsTap);
			NewControls.Methods.playMp3Sound(Mp3Sounds.SendMessageSound);

			int gönderenÜyeId = 0; int gönderilenÜyeId = 0, grup = 0;
			setMembersIds(ref gönderenÜyeId, ref gönderilenÜyeId);

			DateTime dt = GalnoNor.Views.Methods.General.getServerDate();

			// _Id 0 and status Pending mark a row that is not yet stored; SendTime and ReadTime
			// both take the server date.
			messageWillSend = new Simple_Message
			{
				_Id = 0,
				_Owner = 13,
				Status = "Pending",
				SendTime = dt,
				ReadTime = dt,
				Text = textBox1.Text.Trim(),
				_Group = grup,
				From = gönderenÜyeId,
				To = gönderilenÜyeId,
			};

			// The text is already copied into messageWillSend, so clearing the entry first does
			// not lose it. The send result is not awaited, and the message appears once polling
			// fetches it; a failed send puts the text back in the entry.
			textBox1.Text = "";
			sendMessageAsync(messageWillSend);
			}
			catch (Exception)
			{}
			NewControls.Methods.EndTap(ref IsTap);
		}

		void sendMessageAsync(Simple_Message messageWillSend)
		{
			try
			{
				Task.Run(async () =>
				{
					var rs = await App.Postman().sendPackage(newMessageRequest(messageWillSend));
					// A missing reply or container, or zero affected rows, counts as failure. The
					// text is restored on the main thread and replaces whatever has been typed
					// since.
					if (!rs.IsNotResponseNullOrContainerNull() || rs.AffectedRows == 0)
						Device.BeginInvokeOnMainThread(() => textBox1.Text = messageWillSend.Text);
				});
			}
			catch (Exception)
			{}
		}
	void textBox1_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// The send icon is fully opaque only when the text has non-whitespace characters;
				// otherwise its opacity is 0.3.
				if (e.NewTextValue.Trim().Length > 0)
				{
					sendImage.Opacity = 1;
				}
				else
				{
					sendImage.Opacity = 0.3;
				}
			}
			catch (Exception)
			{}
		}

		/// <summary>
		/// Sets the sender and recipient ids from whoFromWho, with side 0 on one end. Any other
		/// value leaves both as the caller set them, which is 0 at every call site.
		/// </summary>
		void setMembersIds(ref int gönderenÜyeId, ref int gönderilenÜyeId)
		{
			try
			{
			switch (whoFromWho)
			{
				case WhoFromWho.Owner_Member:
					{
						gönderenÜyeId = 0;
						gönderilenÜyeId = member._Id;
						break;
					}
				case WhoFromWho.Member_Owner:
					{
						gönderenÜyeId = App.vt.getUser().MemberId;
						gönderilenÜyeId = 0;
						break;
					}
				default:
					{
						break;
					}
			}
		
	}
			catch (Exception )
			{}
		}
	}
}
