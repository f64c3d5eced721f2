namespace GalnoNor.Helpers
{
    /// <summary>
    /// The first page shown after sign-in, as stored in Settings.OpeningDirection.
    /// </summary>
    public enum OpeningDirectionType
    {
        MainPage = 0,
        Recourse = 1,
        Message = 2,
        Login = 3
    }
}
