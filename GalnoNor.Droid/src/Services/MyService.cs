using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using GalnoNor.Core;
using GalnoNor.Helpers;
using GalnoNor.NewControls;
using GalnoNor.Views.Methods;
using GalnoNor.Views.Pages;

namespace GalnoNor.Droid.Services
{
    /// <summary>
    /// The app's background service, started by MainActivity on every start. While the app is not in
    /// the foreground it looks every few seconds for what is new for the signed-in person and posts a
    /// notification whose intent opens that page.
    /// </summary>
    public class MyService : Service
    {
        /// <summary>
        /// The member id whose counts the "old" counters hold; the first look for a person takes
        /// the counts as already seen.
        /// </summary>
        private int? baselineFor;

        public override void OnCreate()
        {
            base.OnCreate();
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                if (Helpers.Settings.ApplicationState != Helpers.ApplicationStates.Resumed)
                    lookForNews();
                return true;
            });
        }

        /// <summary>
        /// The owner hears of new applications and messages and a member of new messages (the
        /// counters of a sign-in); a guest hears of new announcements on Home. Each count is kept in
        /// Settings, and the "old" count marks what has been told. After an application sent from
        /// this phone, it also asks whether that application has been accepted.
        /// </summary>
        private async void lookForNews()
        {
            try
            {
                if (Settings.RegisterState == 1)
                {
                    Response accepted = await App.Postman().sendPackage(applicantPackage());
                    if (accepted != null && accepted.Result == 0 && accepted.AffectedRows > 0)
                    {
                        notify(Helpers.NotificationType.RecourseAccepted, General.getRegisterStateNotifyMessageText());
                        Settings.RegisterState = 0;
                    }
                }

                bool first = baselineFor != Settings.MemberId;
                var memberLevel = (MemberLevel)Settings.UserLevel;
                if (memberLevel == MemberLevel.Anonymous)
                {
                    Response response = await App.Postman().sendPackage(announcementsPackage());
                    if (response == null || response.Result != 0)
                        return;
                    baselineFor = Settings.MemberId;
                    Settings.TotalAnnouncementCountForAnonim = response.AffectedRows;
                    if (!first && Settings.TotalAnnouncementCountForAnonim > Settings.OldTotalAnnouncementCountForAnonim)
                        notify(Helpers.NotificationType.NewAnnouncement, General.getNewContentNotifyMessageText());
                    General.setZeroOldTotalAnnouncementCountForAnonim();
                    return;
                }

                var user = App.vt.getUser();
                LoginResponse login = await App.Postman().loginPaketiGönder(Login.SignInPackage(user.GSM, user.Password));
                Counters counters = Methods.getItemJObjectFromObject<Counters>(login.Container["Counters"]);
                baselineFor = Settings.MemberId;
                if (memberLevel == MemberLevel.Owner)
                {
                    if (counters.RecourseCount > Settings.TotalRecourseCount)
                        notify(Helpers.NotificationType.NewRecourse, General.getRecourseNotifyMessageText());
                    Settings.TotalRecourseCount = counters.RecourseCount;
                    Settings.TotalNewMessageCountForOwner = counters.SimpleMessageCount;
                    if (!first && Settings.TotalNewMessageCountForOwner > Settings.OldTotalNewMessageCountForOwner)
                        notify(Helpers.NotificationType.NewMessage, General.getNewMessageNotifyMessageText());
                    General.setZeroOldTotalMessageCountForOwner();
                }
                else
                {
                    Settings.TotalNewMessageCountForMember = counters.SimpleMessageCount;
                    if (!first && Settings.TotalNewMessageCountForMember > Settings.OldTotalNewMessageCountForMember)
                        notify(Helpers.NotificationType.NewMessage, General.getNewMessageNotifyMessageText());
                    General.setZeroOldTotalMessageCountForMember();
                }
            }
            catch { }
        }

        /// <summary>
        /// The announcements of Home, as the Home page asks for them, all at once.
        /// </summary>
        private Request announcementsPackage()
        {
            var bindings = new Dictionary<string, object>();
            bindings.Add("_Owner", 13);
            bindings.Add("Visibility", "Visible");
            bindings.Add("_Group", 0);

            var container = new Dictionary<string, object>();
            container.Add("SessionKey", Settings.SessionKey);
            container.Add("Bindings", bindings);
            return new Request(248415490, container);
        }

        /// <summary>
        /// The members with the phone number of this phone's application: one once the owner has
        /// accepted it.
        /// </summary>
        private Request applicantPackage()
        {
            var bindings = new Dictionary<string, object>();
            bindings.Add("_Owner", 13);
            bindings.Add("GSM", Settings.GsmForRecourse);

            var container = new Dictionary<string, object>();
            container.Add("SessionKey", Settings.SessionKey);
            container.Add("Bindings", bindings);
            return new Request(248416518, container);
        }

        /// <summary>
        /// One notification per type, the newest in place of the one before; a tap starts
        /// MainActivity with the type in "notificationtypebundle".
        /// </summary>
        private void notify(Helpers.NotificationType notificationType, string text)
        {
            Bundle bundle = new Bundle();
            bundle.PutInt("notificationtype", (int)notificationType);
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.PutExtra("notificationtypebundle", bundle);
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, (int)notificationType, intent, PendingIntentFlags.UpdateCurrent);

            Notification notification = new Notification.Builder(this)
                .SetContentText(text)
                .SetContentIntent(pendingIntent)
                .Build();
            NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            notificationManager.Notify((int)notificationType, notification);
        }
    }
}
