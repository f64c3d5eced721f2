using System;
using System.Collections.Generic;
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
                var pages = new Dictionary<NotificationType, string>
                {
                    { NotificationType.NewPost, "== Home ==" },
                    { NotificationType.NewComment, "== Chats ==" },
                    { NotificationType.NewAnswer, "== Applications ==" },
                    { NotificationType.NewVote, "== Home ==" }
                };
                foreach (var page in pages)
                {
                    var bundle = new Bundle();
                    bundle.PutInt("notificationtype", (int)page.Key);
                    phone.App.Background();
                    phone.App.Open(new Intent(null, typeof(MainActivity)).PutExtra("notificationtypebundle", bundle));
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
                Assert.Equal(ApplicationStates.Stopped, Settings.ApplicationState);
                phone.App.Foreground();
                Assert.Equal(ApplicationStates.Resumed, Settings.ApplicationState);
            }
        }

        [Fact]
        public void AMessageToAMemberInTheBackgroundGivesOneNotificationThatOpensTheChat()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000014", "member123");
                phone.WaitFor("messages");
                phone.Open("messages", "Next Saturday at noon.");
                Assert.True(SpinWait.SpinUntil(() => phone.Server.Rows("Simple_Message").All(m => (string)m["Status"] == "Readed"), AppHarness.Timeout));
                phone.App.Back();
                phone.WaitFor("== Home ==");
                phone.App.Background();

                AppHarness.OwnerSends(248414475, new { _Owner = 13, _Group = 0, From = 0, To = 14, Status = "Pending", Text = "See you on Saturday", SendTime = DateTime.Now, ReadTime = DateTime.Now }).Wait();

                Assert.True(SpinWait.SpinUntil(() => Launcher.Notifications.Count > 0, AppHarness.Timeout));
                phone.App.Open(Assert.Single(Launcher.Notifications));
                phone.WaitFor("See you on Saturday");
                Assert.Empty(Launcher.Notifications);
            }
        }
    }
}
