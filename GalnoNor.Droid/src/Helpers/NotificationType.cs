namespace GalnoNor.Droid.Helpers
{
    /// <summary>
    /// What a notification is about; the int "notificationtype" in the launch intent's
    /// "notificationtypebundle". MainActivity turns it into the page to open.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>New content (announcements).</summary>
        NewAnnouncement = 1,
        /// <summary>A new message.</summary>
        NewMessage = 2,
        /// <summary>A new membership application (for the owner).</summary>
        NewRecourse = 3,
        /// <summary>The user's own membership application was accepted.</summary>
        RecourseAccepted = 4
    }
}
