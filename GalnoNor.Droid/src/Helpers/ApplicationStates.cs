namespace GalnoNor.Droid.Helpers
{
    /// <summary>
    /// Where MainActivity is in its lifecycle, kept in Settings.ApplicationState.
    /// </summary>
    public enum ApplicationStates
    {
        Resumed,
        Paused,
        Stopped
    }
}
