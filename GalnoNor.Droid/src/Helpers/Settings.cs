using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace GalnoNor.Droid.Helpers
{
    /// <summary>
    /// The head's view of the preferences it shares with GalnoNor.Helpers.Settings: the same keys,
    /// stored as ints, so the shared code reads what the head wrote.
    /// </summary>
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        public static OPENINGDIRECTION OpeningDirection
        {
            get { return (OPENINGDIRECTION)AppSettings.GetValueOrDefault(nameof(OpeningDirection), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(OpeningDirection), (int)value); }
        }

        public static ApplicationStates ApplicationState
        {
            get { return (ApplicationStates)AppSettings.GetValueOrDefault(nameof(ApplicationState), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(ApplicationState), (int)value); }
        }
    }
}
