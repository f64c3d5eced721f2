/*
 * Covers the owner's member list: search, banning, group membership, details and opening a chat,
 * all on member 14. ownerOnMembers signs in as the owner and opens the list. member and groupsOf
 * read that member's stored row and MemberGroup rows, so each screen action can be checked on the
 * server. find walks the element tree so a test can set the search text directly on the UI thread.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalnoNor.Tests
{
    public class MemberTests
    {
        static AppHarness ownerOnMembers()
        {
            var phone = new AppHarness();
            phone.SignIn("5550000013", "owner123");
            phone.WaitFor("MANAGEMENT");
            phone.Open("members", "Deniz Member");
            return phone;
        }

        static JObject member(AppHarness phone) => phone.Server.Rows("Member").Single(r => (int)r["_Id"] == 14);

        /// <summary>
        /// Each MemberGroup row links a member through _Member to a group through _Parent.
        /// </summary>
        static JObject[] groupsOf(AppHarness phone) => phone.Server.Rows("MemberGroup").Where(r => (int)r["_Member"] == 14).ToArray();

        [Fact]
        public void TheOwnerFindsAMemberByPartOfTheName()
        {
            using (var phone = ownerOnMembers())
            {
                phone.Type("search", "niz");
                // The typed part lies inside the name, so the search matches anywhere in it and
                // not only at its start.
                phone.App.WaitFor(s => s.Contains("search: niz") && s.Contains("Deniz Member"), AppHarness.Timeout);
            }
        }

        [Fact]
        public void ThreeCharactersSearchTheServerAndFewerBringTheListBack()
        {
            using (var phone = ownerOnMembers())
            {
                phone.Type("search", "Xyz");
                // Three characters go to the server; waiting for the busy mark to clear shows that
                // the answer came back and listed no member.
                phone.App.WaitFor(s => s.Contains("search: Xyz") && !s.Contains("(busy)") && !s.Contains("Deniz Member"), AppHarness.Timeout);
                phone.Type("search", "Xy");
                // The newline pins the text to exactly "Xy", which at two characters brings the
                // full list back.
                phone.App.WaitFor(s => s.Contains("search: Xy\n") && s.Contains("Deniz Member"), AppHarness.Timeout);
            }
        }

        [Fact]
        public void OnlyTheNewestSearchFillsTheList()
        {
            using (var phone = ownerOnMembers())
            {
                // A second text is typed before the first one's answer is back.
                phone.App.Run(() =>
                {
                    var bar = find<Xamarin.Forms.SearchBar>(Views.Pages.ListPages.memberslp);
                    bar.Text = "Den";
                    // Both texts are set in one UI-thread step, so the answer for "Den" can still
                    // arrive after the search for "Deniz M" has started.
                    bar.Text = "Deniz M";
                });
                phone.App.WaitFor(s => s.Contains("search: Deniz M\n- ") && !s.Contains("(busy)"), AppHarness.Timeout);
                // The pause leaves time for a late answer to the first search; since "Den" also
                // matches, a stale answer would list the member twice.
                System.Threading.Thread.Sleep(500);
                Assert.Single(phone.Screen.Split('\n'), line => line.Contains("Deniz Member"));
            }
        }

        static T find<T>(Xamarin.Forms.Element element) where T : Xamarin.Forms.Element =>
            element as T ?? ((Xamarin.Forms.IElementController)element).LogicalChildren.Select(find<T>).FirstOrDefault(found => found != null);

        [Fact]
        public void TheOwnerBansAndUnbansAMember()
        {
            using (var phone = ownerOnMembers())
            {
                phone.Tap("dobannedicon.png");
                phone.WaitFor("doesbannedicon.png");
                // The icon swaps between the two images, and the stored Banned flag follows as Yes
                // and then No.
                Assert.Equal("Yes", (string)member(phone)["Banned"]);
                phone.Tap("doesbannedicon.png");
                phone.WaitFor("dobannedicon.png");
                Assert.Equal("No", (string)member(phone)["Banned"]);
            }
        }

        [Fact]
        public void ABannedMemberCannotSignIn()
        {
            using (var phone = ownerOnMembers())
            {
                phone.Tap("dobannedicon.png");
                phone.WaitFor("doesbannedicon.png");
                phone.Tap("exit");
                phone.WaitFor("register");
                phone.SignIn("5550000014", "member123");
                phone.WaitFor("Sign in failed.");
            }
        }

        [Fact]
        public void TheOwnerSetsAMembersGroupsAndSeesThemWhenThePageOpensAgain()
        {
            using (var phone = ownerOnMembers())
            {
                phone.Tap("selectgroupicon.png");
                // The member starts in a group whose switch is on; tapping the group turns it off
                // before sending.
                phone.WaitFor("switch: on");
                phone.Tap("Volunteers group");
                phone.Tap("sendicon.png");
                phone.WaitFor("== Members ==");
                // With the only switch off, sending leaves the member with no stored groups, and
                // reopening the page reads that back.
                Assert.Empty(groupsOf(phone));
                phone.Tap("selectgroupicon.png");
                Assert.Contains("Volunteers group\nswitch: off", phone.WaitFor("Volunteers group"));
            }
        }

        [Fact]
        public void SendingAMembersGroupsReplacesThemRatherThanAddingToThem()
        {
            using (var phone = ownerOnMembers())
            {
                phone.Tap("selectgroupicon.png");
                phone.WaitFor("switch: on");
                phone.Tap("sendicon.png");
                phone.WaitFor("== Members ==");
                var groups = groupsOf(phone);
                Assert.Single(groups);
                // Sending unchanged switches must leave one row for group 1, not a second copy of
                // it.
                Assert.Equal(1, (int)groups[0]["_Parent"]);
            }
        }

        [Fact]
        public void TheOwnerReadsAMembersDetails()
        {
            using (var phone = ownerOnMembers())
            {
                phone.Tap("Deniz Member");
                var screen = phone.WaitFor("I sing in the choir.");
                foreach (var text in new[] { "5550000014", "member@example.com", "Female", "https://social1.example.com/deniz", "backicon.png" })
                    Assert.Contains(text, screen);
            }
        }

        [Fact]
        public void TheOwnerOpensAChatWithAMember()
        {
            using (var phone = ownerOnMembers())
            {
                // The send icon on the list opens the chat with the member in place of the list
                // page.
                phone.Tap("sendicon.png");
                var screen = phone.WaitFor("Next Saturday at noon.");
                Assert.Contains("Deniz Member", screen);
                Assert.DoesNotContain("== Members ==", screen);
            }
        }
    }
}
