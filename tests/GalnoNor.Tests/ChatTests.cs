/*
 * Exercises the chat pages from both sides: a member's chat with the company and the owner's inbox
 * of groups and member chats. OpenMessages signs in and opens the messages entry, Send types into
 * the chat entry and waits for the new row, and Stored reads the saved message's group, sender,
 * receiver and status back from the server. Some tests dispose one app and start a second harness
 * on the same server so the owner sees what the member wrote. Others push messages through
 * AppHarness.OwnerSends to show what the next poll brings in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalnoNor.Core;
using GalnoNor.NewControls;
using Xunit;

namespace GalnoNor.Tests
{
    public class ChatTests
    {
        /// <summary>Signs in and opens "messages": the member's chat with the company, or the owner's inbox.</summary>
        static string OpenMessages(AppHarness phone, string number, string password, string shown)
        {
            phone.SignIn(number, password);
            phone.WaitFor("messages");
            return phone.Open("messages", shown);
        }

        static string Send(AppHarness phone, string text)
        {
            phone.Type("textBox1", text);
            phone.Tap("sendicon.png");
            // Rows read "- text | …", so the trailing " |" matches the listed message and not the
            // text still in the entry.
            return phone.WaitFor("- " + text + " |");
        }

        /// <summary>The stored message with that text: (_Group, From, To, Status).</summary>
        static (int, int, int, string) Stored(AppHarness phone, string text)
        {
            // Single needs each message text to be unique across the table.
            var row = phone.Server.Rows("Simple_Message").Single(r => (string)r["Text"] == text);
            return ((int)row["_Group"], (int)row["From"], (int)row["To"], (string)row["Status"]);
        }

        [Fact]
        public void AMembersMessageComesBackAtTheNextPollAndIsInTheOwnersInbox()
        {
            using (var phone = new AppHarness())
            {
                Assert.Matches(@"- Hello, when is the next event\? \|[^\n]*\n- Next Saturday at noon\. \|",
                    OpenMessages(phone, "5550000014", "member123", "- Next Saturday at noon."));
                Assert.Matches(@"- Next Saturday at noon\. \|[^\n]*\n- Is there parking\? \|", Send(phone, "Is there parking?"));
                // _Group 0 and To 0 make this a private message from member 14 to the company,
                // left Pending.
                Assert.Equal((0, 14, 0, "Pending"), Stored(phone, "Is there parking?"));

                // The member app is disposed before the owner's harness starts on the same server,
                // so the owner reads the message the member stored.
                phone.App.Dispose();
                using (var owner = new AppHarness(phone.Server))
                    Assert.Matches(@"- Volunteers \| Group\n- (image: member.png \| )?Deniz Member \| [^\n]* \| Is there parking\?\n",
                        OpenMessages(owner, "5550000013", "owner123", "Is there parking?"));
            }
        }

        [Fact]
        public void WithNoAnswerFromTheServerAChatStillOpensAndAMessageThatCouldNotBeSentStaysInTheEntry()
        {
            using (var owner = new AppHarness())
            {
                OpenMessages(owner, "5550000013", "owner123", "Deniz Member");
                owner.Server.Stop();
                // The server is already stopped, yet the group chat must still open with its entry
                // showing.
                owner.Tap("Volunteers");
                Assert.StartsWith("== Volunteers group ==", owner.WaitFor("entry textBox1"));
                owner.App.Back();
                owner.WaitFor("== Chats ==");
                owner.Tap("Deniz Member");
                owner.WaitFor("entry textBox1");
                Xamarin.Forms.Entry entry = null;
                // The Entry is fetched on the UI thread from the top of the modal stack, the chat
                // page just opened, so its Text can be read again after the send fails.
                owner.App.Run(() => entry = Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last().FindByName("textBox1") as Xamarin.Forms.Entry);
                owner.Type("textBox1", "Are you coming?");
                owner.Tap("sendicon.png");
                // The tap empties the entry; the failed send gives the text back.
                string text = null;
                // SpinUntil keeps reading the text on the UI thread until the failed send has put
                // it back or the timeout ends.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => { owner.App.Run(() => text = entry.Text); return text == "Are you coming?"; }, AppHarness.Timeout));
            }
        }

        [Fact]
        public async Task TheOwnersInboxPagesOnPastItsGroupsToEveryChat()
        {
            using (var owner = new AppHarness())
            {
                // Only the eleven added members are named "Member …"; each of them sends one
                // message to the company.
                await AppHarness.AddMembers(11);
                var members = owner.Server.Rows("Member").Where(r => ((string)r["Name"]).StartsWith("Member ")).Select(r => (int)r["_Id"]);
                await AppHarness.OwnerSends(248414475, members.Select(id => new { _Owner = 13, From = id, To = 0, Text = "Hello from " + id, SendTime = "2024-05-06 10:00:00" }).ToList());

                // The group and the twelve people who wrote: ten on the first page, two on the next.
                OpenMessages(owner, "5550000013", "owner123", "Volunteers");
                // Thirteen rows above the menu can only appear once the list has loaded its second
                // page.
                owner.App.WaitFor(s => Regex.Matches(s.Substring(0, s.IndexOf("-- menu --")), "\n- ").Count == 13, AppHarness.Timeout);
            }
        }

        [Fact]
        public void TheOwnerOpensAMembersChatFromTheInboxAndAnswers()
        {
            using (var owner = new AppHarness())
            {
                OpenMessages(owner, "5550000013", "owner123", "Deniz Member");
                owner.Tap("Deniz Member");
                owner.WaitFor("- Next Saturday at noon. |");
                Assert.Contains("entry textBox1: (Type a message)", Send(owner, "Yes, behind the hall."));
                // From 0 to member 14: the owner's answer is stored like the member's message, as
                // Pending.
                Assert.Equal((0, 0, 14, "Pending"), Stored(owner, "Yes, behind the hall."));
            }
        }

        [Fact]
        public void TheOwnersGroupMessageIsAppendedAndListedInItsGroup()
        {
            using (var owner = new AppHarness())
            {
                OpenMessages(owner, "5550000013", "owner123", "Volunteers");
                owner.Tap("Volunteers");
                owner.WaitFor("entry textBox1");
                Assert.Contains("entry textBox1: (Type a message)", Send(owner, "Meeting moved to 6pm."));
                // A group message is stored with _Group 1 and no receiver, and it is saved as
                // Readed rather than Pending.
                Assert.Equal((1, 0, 0, "Readed"), Stored(owner, "Meeting moved to 6pm."));

                owner.App.Back();
                owner.WaitFor("== Chats ==");
                owner.Tap("Volunteers");
                owner.WaitFor("- Meeting moved to 6pm. |");
            }
        }

        [Fact]
        public async Task TheCompanysAnswerReachesTheOpenChatAtTheNextPollAndOnlyReceivedMessagesAreMarkedRead()
        {
            using (var phone = new AppHarness())
            {
                OpenMessages(phone, "5550000014", "member123", "- Next Saturday at noon.");
                // Opening the chat marks the received answer Readed; the test waits for that
                // before sending, so the later status checks start from a known state.
                phone.App.WaitFor(_ => Stored(phone, "Next Saturday at noon.").Item4 == "Readed", AppHarness.Timeout);
                Send(phone, "Is there parking?");

                // The company answers from its own phone while the member's page stays open.
                await AppHarness.OwnerSends(248414475, new Simple_Message { _Owner = 13, To = 14, Status = "Pending", Text = "Yes, behind the hall.", SendTime = DateTime.Now, ReadTime = DateTime.Now });

                // The open page takes in the new answer without being reopened, and after that
                // refresh the member's own message must still appear only once.
                Assert.Single(Regex.Matches(phone.WaitFor("- Yes, behind the hall. |"), "Is there parking"));
                phone.App.WaitFor(_ => Stored(phone, "Yes, behind the hall.").Item4 == "Readed", AppHarness.Timeout);
                Assert.Equal("Pending", Stored(phone, "Is there parking?").Item4);
            }
        }

        [Fact]
        public async Task AGroupMessageIsInTheChatOfEachMemberOfItsGroupOnly()
        {
            using (var phone = new AppHarness())
            {
                // The member is in group 1 only, so of these two texts only the first may show in
                // the member's chat.
                foreach (var (group, text) in new[] { (1, "Volunteers meet at five."), (2, "Choir sings at seven.") })
                    await AppHarness.OwnerSends(248414475, new Simple_Message { _Owner = 13, _Group = group, Status = "Readed", Text = text, SendTime = DateTime.Now, ReadTime = DateTime.Now });

                Assert.DoesNotContain("Choir", OpenMessages(phone, "5550000014", "member123", "- Volunteers meet at five. |"));

                phone.App.Dispose();
                using (var owner = new AppHarness(phone.Server))
                {
                    OpenMessages(owner, "5550000013", "owner123", "Deniz Member");
                    owner.Tap("Deniz Member");
                    // The owner's view of the member's chat also carries the group message, tagged
                    // with its group name.
                    Assert.DoesNotContain("Choir", owner.WaitFor("- Volunteers meet at five. | Volunteers Group |"));
                }
            }
        }

        [Fact]
        public void ABlankEntrySendsNothing()
        {
            using (var phone = new AppHarness())
            {
                OpenMessages(phone, "5550000014", "member123", "- Next Saturday at noon.");
                phone.Type("textBox1", "   ");
                // A text of spaces only sends nothing; the table check below shows that no row was
                // added for it.
                phone.Tap("sendicon.png");
                Send(phone, "Is there parking?");
                // The table must hold just the two seeded messages and the new one, in that order.
                Assert.Equal(new[] { "Hello, when is the next event?", "Next Saturday at noon.", "Is there parking?" },
                    phone.Server.Rows("Simple_Message").Select(r => (string)r["Text"]));
            }
        }

        [Fact]
        public void MessageTimesShowInPhoneTimeWhenThePhoneClockIsBehindTheServers()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000014", "member123");
                phone.WaitFor("messages");
                // The server clock is set two hours ahead with a -2 hour difference, so a time
                // shown in server time would sit two hours away from the phone time asserted
                // below.
                phone.App.Run(() => App.vt.addServerInfo(new Models.ServerInfo { ServerTime = DateTime.Now.AddHours(2), ServerTimeDiff = TimeSpan.FromHours(-2) }));
                Assert.Contains("- Hello, when is the next event? | 05 May, 08.00", phone.Open("messages", "- Next Saturday at noon."));
            }
        }
    }
}
