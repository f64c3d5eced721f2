/*
 * Covers the Android side: launches of MainActivity that carry a notification type, the lifecycle
 * state kept in Settings, and notifications raised while the app is in the background. Launcher
 * moves the app between background and foreground, holds the notifications it posts, and hands
 * intents to it through Open. Work done in the background is awaited with SpinWait.SpinUntil on a
 * Settings value or on the notification list, bounded by AppHarness.Timeout. The owner's side is
 * played by AppHarness.OwnerSends from a separate session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using GalnoNor.Droid;
using GalnoNor.Droid.Helpers;
using GalnoNor.NewControls;
using GalnoNor.Views.Pages;
using Xunit;

namespace GalnoNor.Tests
{
    public class AndroidTests
    {
        [Fact]
        public void ALaunchFromEachNotificationTypeOpensItsPageForTheOwner()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000013", "owner123");
                phone.WaitFor("MANAGEMENT");
                // Each notification type is mapped to the header of the page it should open; an
                // accepted application leads to Home.
                var pages = new Dictionary<NotificationType, string>
                {
                    { NotificationType.NewAnnouncement, "== Home ==" },
                    { NotificationType.NewMessage, "== Chats ==" },
                    { NotificationType.NewRecourse, "== Applications ==" },
                    { NotificationType.RecourseAccepted, "== Home ==" }
                };
                foreach (var page in pages)
                {
                    var bundle = new Bundle();
                    // The type goes into a bundle, which is attached under the extra
                    // "notificationtypebundle", matching what the launch below sends.
                    bundle.PutInt("notificationtype", (int)page.Key);
                    // The app is sent to the background before every launch, so each intent
                    // reaches it from the stopped state.
                    phone.App.Background();
                    phone.App.Open(new Intent(null, typeof(MainActivity)).PutExtra("notificationtypebundle", bundle));
                    // Seeing MANAGEMENT again shows the owner stays signed in across the relaunch.
                    Assert.Contains(page.Value, phone.WaitFor("MANAGEMENT"));
                }
            }
        }

        [Fact]
        public void TheApplicationStateFollowsTheLifecycle()
        {
            using (var phone = new AppHarness())
            {
                phone.App.Background();
                // This Settings comes from the Droid helpers, not the GalnoNor.Helpers class used
                // by the other tests.
                Assert.Equal(ApplicationStates.Stopped, Settings.ApplicationState);
                phone.App.Foreground();
                Assert.Equal(ApplicationStates.Resumed, Settings.ApplicationState);
            }
        }

        [Fact]
        public void OnlyAMessageThatArrivesInTheBackgroundGivesANotificationAndItOpensTheChat()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000014", "member123");
                phone.WaitFor("messages\n1\n");
                phone.App.Background();
                // The service's first look takes the message already counted on the badge as seen.
                Assert.True(SpinWait.SpinUntil(() => GalnoNor.Helpers.Settings.OldTotalNewMessageCountForMember == 1, AppHarness.Timeout));
                // No notification is posted for the message already counted on the badge.
                Assert.Empty(Launcher.Notifications);

                // Wait blocks until the server has answered, so the new message exists before the
                // service looks again.
                AppHarness.OwnerSends(248414475, new { _Owner = 13, _Group = 0, From = 0, To = 14, Status = "Pending", Text = "See you on Saturday", SendTime = DateTime.Now, ReadTime = DateTime.Now }).Wait();

                Assert.True(SpinWait.SpinUntil(() => Launcher.Notifications.Count > 0, AppHarness.Timeout));
                // Assert.Single requires exactly one notification, and opening it must show the
                // chat that holds the new text.
                phone.App.Open(Assert.Single(Launcher.Notifications));
                phone.WaitFor("See you on Saturday");
                // Opening the notification removes it from the list.
                Assert.Empty(Launcher.Notifications);
            }
        }

        [Fact]
        public void AGuestHearsOnceTheOwnerHasAcceptedTheApplicationAndNothingBefore()
        {
            using (var phone = new AppHarness())
            {
                AccountTests.Apply(phone, "Ali Veli", "ali@example.com", "5551234567", "secret1", "secret1");
                phone.Tap("Register");
                phone.WaitFor("Subscription request sent.");
                phone.Tap("OK");
                phone.App.Background();
                // A non-zero anonymous announcement count shows the service has already run once
                // while the app was in the background.
                Assert.True(SpinWait.SpinUntil(() => GalnoNor.Helpers.Settings.TotalAnnouncementCountForAnonim > 0, AppHarness.Timeout));
                // The service has run, but while the application is pending no notification
                // appears.
                Assert.Empty(Launcher.Notifications);

                // The notification text is written to the console, so the output is redirected to
                // a StringWriter to capture it.
                var console = Console.Out;
                var shade = new StringWriter();
                Console.SetOut(shade);
                try
                {
                    // The bindings carry the applicant's phone number and hashed password together
                    // with level 1.
                    AppHarness.OwnerSends(248414470, new { _Owner = 13, GSM = "5551234567", Level = 1, Name = "Ali Veli", Password = Methods.getMd5("secret1") }).Wait();
                    Assert.True(SpinWait.SpinUntil(() => Launcher.Notifications.Count > 0, AppHarness.Timeout));
                }
                finally { Console.SetOut(console); }
                Assert.Contains("notification: You are being asked to subscribe.", shade.ToString());
                // The service clears the state right after it posts the notification.
                Assert.True(SpinWait.SpinUntil(() => GalnoNor.Helpers.Settings.RegisterState == 0, AppHarness.Timeout));
                phone.App.Open(Assert.Single(Launcher.Notifications));
                phone.WaitFor("== Home ==");
            }
        }
    }
}
