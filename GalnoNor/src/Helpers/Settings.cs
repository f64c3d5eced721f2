/*
 * Static front over the Plugin.Settings store: every property reads with GetValueOrDefault and
 * writes with AddOrUpdateValue, using nameof of itself as the key. The class holds no state of its
 * own, and each get and set goes straight to CrossSettings.Current, so a value written by one page
 * is seen by every later read anywhere. A key that was never written reads as 0 for int properties
 * and string.Empty for string ones, except ServerAddress, which has its own fallback. Renaming a
 * property changes its key, so values saved under the old name are no longer read.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace GalnoNor.Helpers
{
    /// <summary>
    /// Preferences shared with the platform head; each value is stored under its property name.
    /// ServerAddress is host[:port] of the company's API server.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Evaluated on every get and set, and the plugin's Current gives the platform's
        /// implementation.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public static int ApplicationState
        {
            // Reads 0 until a value has been stored, so code cannot tell an unset state from one
            // that was set to 0.
            get { return AppSettings.GetValueOrDefault(nameof(ApplicationState), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(ApplicationState), value); }
        }

        public static string SessionKey
        {
            // Reads string.Empty, not null, while no session key has been stored.
            get { return AppSettings.GetValueOrDefault(nameof(SessionKey), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(SessionKey), value); }
        }

        public static int MemberId
        {
            // Reads 0 when no member id was stored.
            get { return AppSettings.GetValueOrDefault(nameof(MemberId), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(MemberId), value); }
        }

        public static int UserLevel
        {
            get { return AppSettings.GetValueOrDefault(nameof(UserLevel), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(UserLevel), value); }
        }

        public static string Euid
        {
            get { return AppSettings.GetValueOrDefault(nameof(Euid), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Euid), value); }
        }

        public static int OpeningDirection
        {
            get { return AppSettings.GetValueOrDefault(nameof(OpeningDirection), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(OpeningDirection), value); }
        }

        public static string PushDeviceToken
        {
            // Reads string.Empty until a token is stored.
            get { return AppSettings.GetValueOrDefault(nameof(PushDeviceToken), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(PushDeviceToken), value); }
        }

        public static string PushNotificationProvider
        {
            get { return AppSettings.GetValueOrDefault(nameof(PushNotificationProvider), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(PushNotificationProvider), value); }
        }

        public static int TotalAnnouncementCountForAnonim
        {
            get { return AppSettings.GetValueOrDefault(nameof(TotalAnnouncementCountForAnonim), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(TotalAnnouncementCountForAnonim), value); }
        }

        public static int OldTotalAnnouncementCountForAnonim
        {
            // This is a separate key from TotalAnnouncementCountForAnonim, and nothing here keeps
            // the two in step.
            get { return AppSettings.GetValueOrDefault(nameof(OldTotalAnnouncementCountForAnonim), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(OldTotalAnnouncementCountForAnonim), value); }
        }

        public static int TotalNewMessageCountForMember
        {
            get { return AppSettings.GetValueOrDefault(nameof(TotalNewMessageCountForMember), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(TotalNewMessageCountForMember), value); }
        }

        public static int OldTotalNewMessageCountForMember
        {
            get { return AppSettings.GetValueOrDefault(nameof(OldTotalNewMessageCountForMember), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(OldTotalNewMessageCountForMember), value); }
        }

        public static int TotalNewMessageCountForOwner
        {
            get { return AppSettings.GetValueOrDefault(nameof(TotalNewMessageCountForOwner), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(TotalNewMessageCountForOwner), value); }
        }

        public static int OldTotalNewMessageCountForOwner
        {
            get { return AppSettings.GetValueOrDefault(nameof(OldTotalNewMessageCountForOwner), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(OldTotalNewMessageCountForOwner), value); }
        }

        public static int TotalRecourseCount
        {
            // Like the counts above, this is an int key, and writing it does not touch any other
            // key.
            get { return AppSettings.GetValueOrDefault(nameof(TotalRecourseCount), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(TotalRecourseCount), value); }
        }

        public static string GsmForRecourse
        {
            // Like the other strings, an unset value reads as string.Empty rather than null.
            get { return AppSettings.GetValueOrDefault(nameof(GsmForRecourse), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(GsmForRecourse), value); }
        }

        public static string EmailForRecourse
        {
            get { return AppSettings.GetValueOrDefault(nameof(EmailForRecourse), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(EmailForRecourse), value); }
        }

        public static string NameForRecourse
        {
            get { return AppSettings.GetValueOrDefault(nameof(NameForRecourse), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NameForRecourse), value); }
        }

        public static int RegisterState
        {
            // Reads 0 until stored, the same default as ApplicationState.
            get { return AppSettings.GetValueOrDefault(nameof(RegisterState), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(RegisterState), value); }
        }

        public static string ServerAddress
        {
            // The fallback applies only while the key has never been written. It carries no port,
            // and Methods.IsInternet uses the text before the first ':' as the host.
            get { return AppSettings.GetValueOrDefault(nameof(ServerAddress), "203.0.113.10"); }
            // Once written, the stored string replaces the fallback for every later read.
            set { AppSettings.AddOrUpdateValue(nameof(ServerAddress), value); }
        }
    }
}
