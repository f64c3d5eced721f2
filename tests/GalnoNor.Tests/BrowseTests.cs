/*
 * Covers browsing as a guest and as the owner: category lists, announcement detail pages with a
 * picture, a video or an embedded frame, pull-down refresh, and loading long lists page by page.
 * Most tests read the rendered screen text. The paging tests build a page directly inside App.Run,
 * raise cell appearance through Xamarin.Forms' IListViewController as scrolling would, and count
 * the ListView's ItemsSource. Extra rows are added with AppHarness.OwnerSends before the lists
 * load, and every App.Run call does its work on the app's loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalnoNor.NewControls;
using GalnoNor.Views.Pages;
using Xamarin.Forms;
using Xunit;

namespace GalnoNor.Tests
{
    public class BrowseTests
    {
        /// <summary>
        /// Builds 09:00 on the given day of a fixed month, in the format the detail page uses, so
        /// days 1 to 3 can be compared with what the page shows.
        /// </summary>
        static string date(int day) => new DateTime(2024, 5, day, 9, 0, 0).ToString("dd MMMM, dddd, HH.mm");

        [Fact]
        public void AGuestOpensACategoryAndAnAnnouncementWithItsPictureAndZoomsIt()
        {
            using (var phone = new AppHarness())
            {
                phone.Tap("news");
                var screen = phone.App.WaitFor(s => s.Contains("== news ==") && s.Contains("Welcome"), AppHarness.Timeout);
                Assert.Contains("Season video", screen);
                // This announcement belongs to another category and must not be listed here.
                Assert.DoesNotContain("Summer concert", screen);
                Assert.DoesNotContain("No content.", screen);

                phone.Tap("Welcome");
                screen = phone.App.WaitFor(s => s.StartsWith("== Welcome ==\nimage: "), AppHarness.Timeout);
                Assert.Contains("== Welcome ==\nimage: announcement1.png\nNews\n" + date(1) + "\nWelcome\nOur new season starts this month.", screen);

                // Two taps on the picture open it zoomed; the zoomed view has no menu and no
                // announcement text.
                phone.Tap("image: announcement1.png");
                phone.Tap("image: announcement1.png");
                screen = phone.WaitForGone("-- menu --");
                Assert.Contains("image: announcement1.png", screen);
                Assert.DoesNotContain("Our new season", screen);
            }
        }

        /// <summary>The owner adds announcements "Offer from" to "Offer to" in Offers through the API.</summary>
        static async Task addOffers(int from, int to)
        {
            // The count is to - from + 1; for example addOffers(1, 12) adds 12 rows and
            // addOffers(13, 13) adds one.
            var offers = Enumerable.Range(from, to - from + 1).Select(i => new Dictionary<string, object> { { "_Category", 4 }, { "Title", "Offer " + i } }).ToList();
            // AffectedRows must equal the number sent, which shows every row was added.
            Assert.Equal(offers.Count, (await AppHarness.OwnerSends(248414466, offers)).AffectedRows);
        }

        /// <summary>
        /// Counts lines that start with "- " and contain "Offer ", one for each listed offer.
        /// </summary>
        static int offerRows(string screen) => screen.Split('\n').Count(line => line.StartsWith("- ") && line.Contains("Offer "));

        [Fact]
        public async Task APullDownReloadsTheListAndItStillPagesToTheEnd()
        {
            using (var phone = new AppHarness())
            {
                await addOffers(1, 12);
                phone.Tap("offers");
                phone.App.WaitFor(s => offerRows(s) == 12, AppHarness.Timeout);

                await addOffers(13, 13);
                // Refresh must report that the pull-down was accepted.
                Assert.True(phone.App.Refresh());
                var screen = phone.App.WaitFor(s => s.Contains("Offer 13") && offerRows(s) == 13, AppHarness.Timeout);
                // The added newline makes "Offer 1\n" match only the row "Offer 1", even as the
                // last line, and never "Offer 10" to "Offer 13".
                Assert.Contains("Offer 1\n", screen + "\n");
            }
        }

        [Fact]
        public async Task TheNextPageIsAskedForWhenTheRowThirdFromTheEndAppears()
        {
            using (var phone = new AppHarness())
            {
                await addOffers(1, 12);

                BaseListView list = null;
                // The offers Category page is built directly so its list can be reached through
                // the page's content.
                phone.App.Run(() => list = ((ListViewAndActivityIndicator)new Category("offers", 4).Content).simpleListViewAndActivityIndicator.listView);
                // The first page holds 10 of the 12 offers.
                Assert.True(SpinWait.SpinUntil(() => rows(phone, list) == 10, AppHarness.Timeout));

                bool asked = false;
                // After each appearance IsPost is read; it is true while a request for the next
                // page is out.
                Action<int> appear = i => phone.App.Run(() =>
                {
                    ((IListViewController)list).SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems[i]);
                    asked = list.IsPost;
                });
                // Rows 9 and 8 are the last two of the 10, so they must not ask for more.
                appear(9);
                appear(8);
                Assert.False(asked);
                // The row appears again while its page is on the way: that page is asked for once.
                appearTwice(phone, list, 7);
                // Row 7 is third from the end (10 - 3), and its page brings the total to 12; the
                // total still being 12 half a second later shows it was added only once.
                Assert.True(SpinWait.SpinUntil(() => rows(phone, list) == 12, AppHarness.Timeout));
                Thread.Sleep(500);
                Assert.Equal(12, rows(phone, list));
            }
        }

        /// <summary>The row at that index comes into view twice before the main loop goes on.</summary>
        static void appearTwice(AppHarness phone, ListView list, int index) => phone.App.Run(() =>
        {
            var cell = ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];
            ((IListViewController)list).SendCellAppearing(cell);
            ((IListViewController)list).SendCellAppearing(cell);
        });

        static int rows(AppHarness phone, ListView list)
        {
            int n = 0;
            // The count is read on the app's loop and handed back through n.
            phone.App.Run(() => n = ((System.Collections.ICollection)list.ItemsSource).Count);
            return n;
        }

        [Fact]
        public async Task TheOwnersMembersGroupsAndChatAskForEachNextPageOnce()
        {
            using (var phone = new AppHarness())
            {
                // Adds 11 members, 11 groups and 20 messages so that each list needs a second
                // page.
                await AppHarness.AddMembers(11);
                await AppHarness.OwnerSends(248414468, Enumerable.Range(1, 11).Select(i => new { _Owner = 13, Name = "Group " + i }).ToList());
                await AppHarness.OwnerSends(248414475, Enumerable.Range(1, 20).Select(i => new { _Owner = 13, From = 0, To = 14, Text = "Note " + i }).ToList());
                phone.SignIn("5550000013", "owner123");
                phone.WaitFor("MANAGEMENT");

                // (list, rows of the first page, the row that asks for the next, rows in all)
                var lists = new List<(ListView, int, int, int)>();
                phone.App.Run(() =>
                {
                    lists.Add((((Views.Pages.SpecificObjects.ListPages.Members.MembersListPage)ListPages.memberslistPage()).listView, 10, 7, 12));
                    lists.Add((((ListPage)ListPages.groupslistPage()).listView, 10, 7, 12));
                    // Unlike the other two lists, the chat shows 15 rows at first, asks for more
                    // when row 3 appears, and ends with 22.
                    lists.Add(((ListView)new ChatPageForAndroid(14, "Deniz Member", "member.png", 1).FindByName("listView1"), 15, 3, 22));
                });
                foreach (var (list, first, trigger, all) in lists)
                {
                    Assert.True(SpinWait.SpinUntil(() => rows(phone, list) == first, AppHarness.Timeout));
                    appearTwice(phone, list, trigger);
                    // The wait accepts any count at or above the total; after half a second the
                    // count must equal it exactly, so a page asked for twice would fail here.
                    Assert.True(SpinWait.SpinUntil(() => rows(phone, list) >= all, AppHarness.Timeout));
                    Thread.Sleep(500);
                    Assert.Equal(all, rows(phone, list));
                }
            }
        }

        [Fact]
        public void AnAnnouncementsVideoChoosesItsDetailPage()
        {
            using (var phone = new AppHarness())
            {
                phone.WaitFor("Season video");
                phone.Tap("Season video");
                var screen = phone.WaitFor("video: ");
                // A video stored on the server plays from the stub's media path, followed by the
                // category, the date, the title and the text.
                Assert.Contains("video: http://127.0.0.1:" + phone.Server.Port + "/media/Videos/season.mp4 (playing)\nNews\n" + date(2) + "\nSeason video\nWatch the season opening.", screen);

                phone.App.Back();
                phone.WaitFor("== Home ==");
                phone.Tap("Summer concert");
                screen = phone.WaitFor("[frame: ");
                // A video given as an external address is shown in an embedded frame instead of a
                // player.
                Assert.Contains("[frame: https://video.example.com/embed/1]\nEvents\n" + date(3) + "\nSummer concert\nThe summer concert is on 1 July.", screen);
            }
        }

        [Fact]
        public void ACategoryWithoutAnnouncementsShowsNoContent()
        {
            using (var phone = new AppHarness())
            {
                var screen = phone.Open("concerts", "No content.");
                Assert.Contains("== concerts ==", screen);
                // No line starts with "- ", so the category lists no rows at all.
                Assert.DoesNotContain("\n- ", screen);
            }
        }
    }
}
