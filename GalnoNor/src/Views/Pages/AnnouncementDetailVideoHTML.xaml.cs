using System;
using System.Linq;
using System.Net;
using GalnoNor.Core;
using GalnoNor.NewControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalnoNor.Views.Pages
{
	using Methods = GalnoNor.NewControls.Methods;
	/// <summary>
	/// Sınıf, Xamarin.Forms.ContentPage görünümünden faydalanmaktadır. Kod-arkası XAML kullanarak
	/// içerik görünümü gösterir.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementDetailVideoHTML : ContentPage
    {
		/// <summary>
		/// The current announcement property.
		/// </summary>
		public static readonly BindableProperty CurrentAnnouncementProperty = BindableProperty.Create ("CurrentAnnouncement", typeof(Announcement), typeof(AnnouncementDetailVideoHTML), new Announcement (), BindingMode.OneWay);

		/// <summary>
		/// The current announcement.
		/// </summary>
		Announcement an;

		/// <summary>
		/// Gets or sets the current announcement.
		/// </summary>
		/// <value>The current announcement.</value>
		public Announcement CurrentAnnouncement
		{
			// Setting the value raises OnBindingContextChanged only when BindingContext changes;
			// the page reads its data from BindingContext, not from this property.
			set{ SetValue(CurrentAnnouncementProperty, value);}

			get{ return (Announcement)GetValue (CurrentAnnouncementProperty);}
		}

		/// <summary>
		/// Yapıcı Sınıf.
		/// </summary>
		public AnnouncementDetailVideoHTML ()
		{
			// Failures are swallowed, so a page whose XAML fails to load still opens, but empty.
			try {
				InitializeComponent();
			} catch (Exception err) {
			}
		}

		/// <summary>
		/// Parameter li yapıcı sınıf.
		/// </summary>
		/// <param name="announcement">Announcement.</param>
		public AnnouncementDetailVideoHTML (Announcement announcement)
		{
			try {
				InitializeComponent ();
				an = announcement;
				// Setting BindingContext here calls OnBindingContextChanged, which builds the
				// HTML; the field assignment before it is then overwritten from the context.
				this.BindingContext = announcement;
			} catch (Exception err) {
			}
		}

		/// <summary>
		/// Raises the binding context changed event.
		/// </summary>
		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			try {
				// A BindingContext that is null or not an Announcement throws here and is
				// swallowed, leaving the web view unchanged.
				an = (Announcement)BindingContext;
				this.Title = an.Title;

				HtmlWebViewSource source = new HtmlWebViewSource ();

				string htmlHead = "<!DOCTYPE html><html>";

				string htmlMiddle = "<head><meta charset='utf-8' /><meta name='viewport' content='width=device-width, initial-scale=1.0'>";

				// These resources must exist and hold Color values, or the cast throws and nothing
				// is rendered.
				string categoryAndDatetimeColor = Methods.colorToHex ((Color)Application.Current.Resources ["CategoryPagePanelDateTimeTextColor"]);
				string titleTextColor = Methods.colorToHex ((Color)Application.Current.Resources ["CategoryPagePanelTitleTextColor"]);
				string descriptionTextColor = Methods.colorToHex ((Color)Application.Current.Resources ["CategoryPagePanelDescriptionTextColor"]);

				string categoryAndDatetimeFontSize = "14px";
				string titleAndDescriptionFontSize = "16px";

				string htmlStyle = "<style type='text/css'>" +
				                  ".videoClass {width:100%;} " +
				                  ".topCategoryAndDatetimePanelClass{margin-top:5px;} " +
				                  ".categoryPanelClass{float:left;color:" + categoryAndDatetimeColor + ";font-size:" + categoryAndDatetimeFontSize + ";} " +
								  ".dateTimePanelClass{float:right;color:" + categoryAndDatetimeColor + ";font-size:" + categoryAndDatetimeFontSize + ";} " +
								  ".titlePanelClass{clear:both;font-weight:bold;font-size:" + titleAndDescriptionFontSize + ";color:" + titleTextColor + ";padding-top:5px;} " +
								  ".descriptionPanelClass{font-size:" + titleAndDescriptionFontSize + ";color:" + descriptionTextColor + ";padding-top:5px;}" +
				                  "</style></head>";

				// The placeholders are string.Format slots: {0} video address, {1} category name,
				// {2} date, {3} text, {4} title; a literal brace added here would need doubling.
				string htmlBody = "<body>" +
				                  "<div><iframe class='videoClass' src='{0}' frameborder='0' allowfullscreen></iframe></div>" +
								  "<div class='topCategoryAndDatetimePanelClass'>" +
				                  "<div class='categoryPanelClass'>{1}</div>" +
								  "<div class='dateTimePanelClass'>{2}</div>" +
								  "</div>" +
								  "<div class='titlePanelClass'>{4}</div>" +
								  "<div class='descriptionPanelClass'>{3}</div>" +
								  "</body></html>";

				// Each value is HTML-encoded before insertion, so quotes in the video address
				// cannot end the src attribute. The date pattern yields text such as "05 March,
				// Tuesday, 14.30", in the current culture.
				source.Html = htmlHead + htmlMiddle + htmlStyle + string.Format (htmlBody, WebUtility.HtmlEncode (an.Video), WebUtility.HtmlEncode (convertCategoryIdToCategoryName (an._Category)), WebUtility.HtmlEncode (an.PublishingTime.ToString ("dd MMMM, dddd, HH.mm")), WebUtility.HtmlEncode (an.Text), WebUtility.HtmlEncode (an.Title));
				webView1.Source = source;
			} catch (Exception err) {
			}
		}

		/// <summary>
		/// Render this instance.
		/// </summary>
		public void Render()
		{
			// Rebuilds the HTML from the current BindingContext without it having to change.
			OnBindingContextChanged ();
		}

		/// <summary>
		/// Kategori kimliğini kategori adına çevirir.
		/// </summary>
		/// <returns>The category name.</returns>
		/// <param name="categoryId">Category identifier.</param>
		string convertCategoryIdToCategoryName(int categoryId)
		{
			string name = string.Empty;

			try {
				// Returns null, not empty, when no category has this id, and also when the lookup
				// throws after the default is overwritten; HtmlEncode of null gives an empty
				// string.
				name = App.vt.getAllCategory().FirstOrDefault(c=>c._Id == categoryId)?.Name;
			} catch (Exception err) {
			}

			return name;
		}
    }
}
