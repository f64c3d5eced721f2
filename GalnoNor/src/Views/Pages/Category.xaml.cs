/*
 * Builds a page that lists one category's announcements as tappable cards. The constructor builds
 * a server request for the first ten visible announcements of the category, defines the card
 * template, and hands both to the list view before telling it to load. Tapping a card opens one of
 * three detail pages depending on the announcement's video address. On Android the first few card
 * images are collected and, a few seconds later, re-pointed at a file from the "BigImage" folder
 * when such a file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GalnoNor.NewControls;
using GalnoNor.Views.Controls.Images;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalnoNor.Core;

namespace GalnoNor.Views.Pages
{
	using Methods = GalnoNor.NewControls.Methods;
	/// <summary>
	/// Sınıf, Xamarin.Forms.ContentPage görünümünden faydalanmaktadır. Kod-arkası XAML kullanarak
	/// içerik görünümü gösterir.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Category : ContentPage
    {
		/// <summary>
		/// The category identifier.
		/// </summary>
		int categoryId;

		/// <summary>
		/// The seviye.
		/// </summary>
		sbyte seviye;

		/// <summary>
		/// The say sayacı resimlerin in memory da tutlmamasi için kullanılır.
		/// </summary>
		byte say = 0;

		/// <summary>
		/// The valvolio image list.
		/// </summary>
		List<ValvolioAnouncementImage> valvolioImageList = new List<ValvolioAnouncementImage>();

		/// <summary>
		/// Yapıcı Sınıf.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="categoryId">Category identifier.</param>
		public Category (string title, int categoryId)
		{
			// This runs outside the try, so a failure to build the XAML reaches the caller, while
			// any failure in the setup below is swallowed and leaves the page partly configured.
			InitializeComponent ();

			try {
				this.Title = title;
				this.categoryId = categoryId;

				// A user with no level gets level 0.
				seviye = App.vt.getUser().Level ?? 0;

				GalnoNor.NewControls.Request req = getAnnouncementOfCategory();

				Frame headerObject = new Frame () {
					Padding = new Thickness (10, 10, 10, 10),
					Margin = new Thickness (0, 10),
					CornerRadius = 5,
					Content = new Controls.Labels.CategoryPagePanelTitleLabel () {
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						Text = GalnoNor.Language.Res.NoContent
					}
				};
				headerObject.SetDynamicResource (VisualElement.BackgroundColorProperty, "CategoryPagePanelBackgroundColor");
				
				// The factory runs once per cell the list creates, so each cell gets its own tap
				// recognizer and its own tapp flag.
				DataTemplate dataItem = new DataTemplate(() => {
					Frame frame = new Frame();

					try {
						TapGestureRecognizer tap = new TapGestureRecognizer();
						// Binding to "." makes the command parameter the cell's own binding
						// context, the Announcement the tap handler reads back.
						tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

						bool tapp = false;

						tap.Tapped += async (s, e) => {
							try {
								// When BeginTap returns true the handler exits at once, and EndTap
								// is not called on that path.
								if (Methods.BeginTap(ref tapp)) return;

								// The sender is the frame the recognizer is attached to; its first
								// recognizer is this one, added further down.
								Announcement ann = ((s as Frame).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter as Announcement;

								// A video value equal to the literal text "null" means the
								// announcement has no video and opens the plain detail page.
								if (ann.Video.Equals("null")) {
									await Navigation.PushAsync(new AnnouncementDetail(ann));	
								}
								else {
									// A video address containing the server address followed by
									// "/media" opens AnnouncementDetailVideo; any other address,
									// such as an outside link, opens the HTML page with an
									// embedded frame.
									if (ann.Video.Contains(Helpers.Settings.ServerAddress + "/media")) {
										await Navigation.PushAsync(new AnnouncementDetailVideo (ann));	
									}
									else {
										await Navigation.PushAsync(new AnnouncementDetailVideoHTML (ann));
									}
								}

								ann = null;

								Methods.EndTap(ref tapp);
							} catch (Exception tapErr) {
								// A tap that failed leaves the cell open to the next one.
								Methods.EndTap(ref tapp);
							}
						};

						frame.GestureRecognizers.Add(tap);

						frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CategoryPagePanelBackgroundColor");
						frame.Padding = new Thickness (10, 10, 10, 10);
						frame.Margin = new Thickness (0, 10);
						frame.CornerRadius = 5;

						Controls.Images.ValvolioAnouncementImage image = new Controls.Images.ValvolioAnouncementImage () {
							Aspect = Aspect.AspectFit,
						};

						image.SetBinding (Controls.Images.ValvolioAnouncementImage.SourceProperty, new Binding ("Image", BindingMode.Default, new Converter.ImageSourceConverter (), null));

						// TotalDistanceMargin and the image tracking are applied only on Android.
						if (Device.OS == TargetPlatform.Android) {
							image.TotalDistanceMargin = 40;
							setFirstFiveImage(image);
						}

						Controls.Labels.CategoryPagePanelDateTimeLabel _pubTime = new Controls.Labels.CategoryPagePanelDateTimeLabel () {
							FontSize = 12
						};

						_pubTime.SetBinding (Controls.Labels.CategoryPagePanelDateTimeLabel.TextProperty, new Binding ("PublishingTime", BindingMode.Default, new Converter.AnnouncementDateTimeConverter(), null));
						_pubTime.HorizontalOptions = LayoutOptions.End;

						Controls.Labels.CategoryPagePanelTitleLabel _title = new Controls.Labels.CategoryPagePanelTitleLabel ();

						_title.SetBinding (Controls.Labels.CategoryPagePanelTitleLabel.TextProperty, new Binding ("Title", BindingMode.Default));

						Controls.Labels.CategoryPagePanelDescriptionLabel _text = new Controls.Labels.CategoryPagePanelDescriptionLabel ();

						_text.SetBinding (Controls.Labels.CategoryPagePanelDescriptionLabel.TextProperty, new Binding ("Text", BindingMode.Default, new Converter.DescriptionSubTextConverter(), null));

						StackLayout stackLayout = new StackLayout () {
							VerticalOptions = LayoutOptions.FillAndExpand,
							Children = { image, _pubTime, _title, _text }
						};

						frame.Content = stackLayout;
					} catch (Exception err) {
					}

					return new ViewCell { View = frame };
				});

				// All list view settings are assigned before firstLoadItems is called at the end,
				// so they are in place when it runs.
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.Postman = App.Postman ();
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ListRequest = req;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ItemType = typeof(GalnoNor.Core.Announcement);
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ItemTemplate = dataItem;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.ParentContentPage = this;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.IsHasImage = true;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.SeparatorColor = Color.Transparent;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.IsSelectableListViewItem = false;
				// The header frame shows the "no content" text and uses the same panel background
				// as the cards.
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.IsSaveDataBase = true;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.BackgroundColor = Color.Transparent;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.ai.Color = Color.White;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.IsPullToRefreshEnabled = true;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.HeaderObject = headerObject;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.GoCarouselPage = true;
				this.listViewAndActivityIndicator.simpleListViewAndActivityIndicator.listView.firstLoadItems();

				this.listViewAndActivityIndicator.loading.ParentContentPage = this;
				this.listViewAndActivityIndicator.loading.ai.BackgroundColor = Color.Transparent;
				this.listViewAndActivityIndicator.loading.ai.Color = Color.White;
				this.listViewAndActivityIndicator.loading.label.TextColor = Color.White;
				this.listViewAndActivityIndicator.loading.ActivityIndicatorText = GalnoNor.Language.Res.PleaseWait;
			} catch (Exception err) {
			}
		}

		/// <summary>
		/// İlk 5 resmi, Kullanıcı onları görüntülemeden memory da tutma nedeni.
		/// </summary>
		/// <param name="image">Image.</param>
		void setFirstFiveImage(ValvolioAnouncementImage image)
		{
			// The counter goes up on every call, whether or not the image is kept; calls after the
			// counter passes 5 return at once.
			say++;

			if (say > 5) {
				return;
			}

			// The list is set to null once its background pass ends, so it is rebuilt here if more
			// images arrive while the counter is still at most 5.
			if (valvolioImageList == null) {
				valvolioImageList = new List<ValvolioAnouncementImage>();
			}

			valvolioImageList.Add (image);

			// The pass starts when the fifth image is added; with four or fewer images it never
			// runs.
			if (valvolioImageList.Count == 5) {
				// The task is started without being awaited, so the constructor and the cell
				// factory are not held up by the delay or the file checks.
				Task.Factory.StartNew (async () => {
					await Task.Delay(3000);

					foreach (var item in valvolioImageList) {
						// Images whose source is not a file source, such as a web address, are
						// left as they are.
						FileImageSource source = item.Source as FileImageSource;

						if (source != null) {
							string name = Path.GetFileName(source.File);
							// Only the file name is kept, so an image named a.jpg in any folder is
							// looked up as a.jpg in the "BigImage" folder.
							bool state = await FileManager.fileExists("BigImage", name);

							// Image sources can be changed only on the main thread, so the swap is
							// queued there; the string file path is converted to a new image
							// source.
							Device.BeginInvokeOnMainThread(() => 
								{
									if(state) item.Source = source.File;
								});
						}
					}

					// The list is cleared on the main thread after the loop finishes, and is not
					// touched by the background task again.
					Device.BeginInvokeOnMainThread(() => 
						{
							valvolioImageList = null;
						});
				});
			}
		}

		/// <summary>
		/// Girilen kategoriye göre, Duyuruları getirir.
		/// </summary>
		/// <returns>The announcement of category.</returns>
		GalnoNor.NewControls.Request getAnnouncementOfCategory()
		{
			// These bindings act as the query filter: owner 13 and only rows whose Visibility is
			// "Visible".
			var qBindings = new Dictionary<string, object>();
			qBindings.Add ("_Owner", 13);
			qBindings.Add ("Visibility", "Visible");

			// Category id 0 filters by group 0 instead of by category, so a request for id 0 lists
			// that group's announcements.
			if (categoryId == 0) {
				qBindings.Add ("_Group", categoryId); 
			} else {
				qBindings.Add ("_Category", categoryId);
			}

			string[] qOrderFields = new string[] { "_Id" };
            string[] qFields = new string[] { "_Id", "_Group", "_Category", "Title", "Text", "Image", "Visibility", "CreationTime", "UpdateTime", "PublishingTime", "Level", "Video" };

			var pBindings = new Dictionary<string, object>();
			pBindings.Add ("SessionKey", App.vt.getUser().SessionKey);
			pBindings.Add ("Bindings", qBindings);
			pBindings.Add ("Fields", qFields);
			pBindings.Add ("OrderFields", qOrderFields);
			// Results are ordered by _Id with direction 1, starting at offset 0 and taking 10
			// rows, which gives the first page of the list.
			pBindings.Add ("OrderDirection", 1);
			pBindings.Add ("Offset", 0);
			pBindings.Add ("Count", 10);

			return new GalnoNor.NewControls.Request(248415490, pBindings);
		}
    }
}
