/*
 * Holds the app's color palette as settable Color properties, each with a hex default.
 * General.setProjectColors walks these properties by reflection and copies each one into
 * Application.Current.Resources under the property's name. A property name therefore doubles as
 * the resource key that styles look up, and renaming a property changes that key. Every property
 * must stay of type Color, because the copy casts each value to Color and a failed cast ends the
 * copy at that point.
 */
using Xamarin.Forms;

namespace GalnoNor.Views.Helper
{
    public class ProjectColors
    {
        /// <summary>
        /// Defaults apply whenever an instance is created, so passing a new ProjectColors to
        /// setProjectColors restores these values unless a setter changes them first.
        /// </summary>
        public Color CategoryPageBackgroundColor { get; set; } = Color.FromHex("#3358a4");

        public Color CategoryPagePanelBackgroundColor { get; set; } = Color.FromHex("#ffffff");

        public Color CategoryPagePanelTitleTextColor { get; set; } = Color.FromHex("#3358a4");

        public Color CategoryPagePanelDescriptionTextColor { get; set; } = Color.FromHex("#000000");

        public Color CategoryPagePanelDateTimeTextColor { get; set; } = Color.FromHex("#f49b2f");

        public Color ItsMessageTextColor { get; set; } = Color.FromHex("#000000");

        public Color ItsMessagePanelBackgroundColor { get; set; } = Color.FromHex("#adc3e8");

        public Color ItsMessageSendDateTimeTextColor { get; set; } = Color.FromHex("#000000");

        public Color MyMessageTextColor { get; set; } = Color.FromHex("#000000");

        public Color MyMessagePanelBackgroundColor { get; set; } = Color.FromHex("#fbe0c3");

        public Color MyMessageSendDateTimeTextColor { get; set; } = Color.FromHex("#000000");

        public Color MessagePageSendEntryBackgroundColor { get; set; } = Color.FromHex("#ffffff");

        public Color MessagePageSendEntryTextColor { get; set; } = Color.FromHex("#3358a4");

        public Color MessagePageSendEntryPlaceHolderTextColor { get; set; } = Color.FromHex("#fbe0c3");

        public Color OrderPageBackgroundColor { get; set; } = Color.FromHex("#ffffff");

        public Color PageActionBarBackgroundColor { get; set; } = Color.FromHex("#3358a4");

        public Color PageActionBarTextColor { get; set; } = Color.FromHex("#ffffff");

        public Color TextColor { get; set; } = Color.FromHex("#3358a4");

        public Color FirstLetterColor { get; set; } = Color.FromHex("#f49b2f");

        public Color SeparatorColor { get; set; } = Color.FromHex("#f49b2f");

        public Color ImageBorderColor { get; set; } = Color.FromHex("#f49b2f");

        public Color ButtonBackgroundColor { get; set; } = Color.FromHex("#3358a4");

        public Color ButtonTextColor { get; set; } = Color.FromHex("#ffffff");

        public Color MasterPageMenuItemTextColor { get; set; } = Color.FromHex("#3358a4");

        public Color MasterPageMenuItemBackgroundColor { get; set; } = Color.FromHex("#ffffff");

        public Color MasterPageTopPanelBackgroundColor { get; set; } = Color.FromHex("#3358a4");

        public Color MasterPageBottomPanelBackgroundColor { get; set; } = Color.FromHex("#ffffff");

        public Color MasterPageMenuItemBadgeBackgroundColor { get; set; } = Color.FromHex("#f49b2f");

        public Color MasterPageMenuItemBadgeTextColor { get; set; } = Color.FromHex("#ffffff");
    }
}
