namespace GalnoNor.Views.Helper
{
    using Core;
    using NewControls;
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// Chooses the image, hosted-video or HTML-video detail template for an announcement.
    /// </summary>
    public class AnouncementCarousePageDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate AnnounementDetailImageTemplate;
        readonly DataTemplate AnnounementDetailVideoTemplate;
        readonly DataTemplate AnnounementDetailVideoHTMLTemplate;

        public AnouncementCarousePageDataTemplateSelector()
        {
            this.AnnounementDetailImageTemplate = GalnoNor.NewControls.DataTemplates.AnnounementDetailImageTemplate();
            this.AnnounementDetailVideoTemplate = GalnoNor.NewControls.DataTemplates.AnnounementDetailVideoTemplate();
            this.AnnounementDetailVideoHTMLTemplate = GalnoNor.NewControls.DataTemplates.AnnounementDetailVideoHTMLTemplate();
        }

        protected override DataTemplate OnSelectTemplate(Object item, BindableObject container)
        {
            DataTemplate selectedDataTemplate = this.AnnounementDetailImageTemplate;

            if (item != null)
            {
                Announcement announcement = item as Announcement;
                // The literal string "null" marks an announcement without a video. A null Video,
                // or an item that is not an Announcement, throws here.
                if (!announcement.Video.Equals("null"))
                {
                    // Videos on this host use the native video template; every other video URL is
                    // shown through the HTML template.
                    if (announcement.Video.Contains(Helpers.Settings.ServerAddress + "/galtatra"))
                    {
                        selectedDataTemplate = this.AnnounementDetailVideoTemplate;
                    }
                    else
                    {
                        selectedDataTemplate = this.AnnounementDetailVideoHTMLTemplate;
                    }
                }
            }

            return selectedDataTemplate;
        }
    }
}
