namespace GalnoNor.Droid.Helpers
{
    /// <summary>
    /// The page a notification opens after sign-in. The values are those of the shared
    /// GalnoNor.Helpers.OpeningDirectionType, which reads the same setting.
    /// </summary>
    public enum OPENINGDIRECTION
    {
        /// <summary>The announcements of Home (OpeningDirectionType.MainPage).</summary>
        MainPage = 0,
        /// <summary>The applications (OpeningDirectionType.Recourse).</summary>
        Recourse = 1,
        /// <summary>The chats, or a member's chat (OpeningDirectionType.Message).</summary>
        Message = 2
    }
}
