namespace GalnoNor.Droid.Helpers
{
    /// <summary>
    /// The page a notification opens after sign-in. The values are those of the shared
    /// GalnoNor.Helpers.OpeningDirectionType, which reads the same setting.
    /// </summary>
    public enum OPENINGDIRECTION
    {
        /// <summary>New content: the announcements (OpeningDirectionType.MainPage).</summary>
        CAM = 0,
        /// <summary>A new membership application: the applications (OpeningDirectionType.Recourse).</summary>
        MYPOSTS = 1,
        /// <summary>A new message: the chats (OpeningDirectionType.Message).</summary>
        NOTIFICATIONS = 2
    }
}
