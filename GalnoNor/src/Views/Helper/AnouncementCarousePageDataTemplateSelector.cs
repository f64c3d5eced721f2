/*
 * Chooses how an announcement is shown in a carousel: as an image, as a video from the app's own
 * server, or as an HTML-embedded video from elsewhere. The three templates are built once in the
 * constructor and reused for every item, and the choice rests only on the announcement's Video
 * string.
 */
namespace GalnoNor.Views.Helper
{
    using Core;
    using NewControls;
    using System;
    using Xamarin.Forms;

    public class AnouncementCarousePageDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate AnnouncementDetailImageTemplate;
        readonly DataTemplate AnnouncementDetailVideoTemplate;
        readonly DataTemplate AnnouncementDetailVideoHTMLTemplate;

        public AnouncementCarousePageDataTemplateSelector()
        {
            this.AnnouncementDetailImageTemplate = GalnoNor.NewControls.DataTemplates.AnnouncementDetailImageTemplate();
            this.AnnouncementDetailVideoTemplate = GalnoNor.NewControls.DataTemplates.AnnouncementDetailVideoTemplate();
            this.AnnouncementDetailVideoHTMLTemplate = GalnoNor.NewControls.DataTemplates.AnnouncementDetailVideoHTMLTemplate();
        }

        protected override DataTemplate OnSelectTemplate(Object item, BindableObject container)
        {
            // The image template is the default, used for a null item or when Video holds the
            // literal string "null".
            DataTemplate selectedDataTemplate = this.AnnouncementDetailImageTemplate;

            if (item != null)
            {
                Announcement announcement = item as Announcement;
                if (!announcement.Video.Equals("null"))
                {
                    // A Video containing the configured server address followed by "/galtatra"
                    // picks the native video template; any other non-"null" value picks the HTML
                    // one.
                    if (announcement.Video.Contains(Helpers.Settings.ServerAddress + "/galtatra"))
                    {
                        selectedDataTemplate = this.AnnouncementDetailVideoTemplate;
                    }
                    else
                    {
                        selectedDataTemplate = this.AnnouncementDetailVideoHTMLTemplate;
                    }
                }
            }

            return selectedDataTemplate;
        }
    }
}
