/*
 * Drives the app as the owner through the category and group lists, checking both the screen text
 * and the rows the server stores. Each test builds its harness through owner, which signs in,
 * waits for the management menu and opens a list; add fills the name dialog, and row reads one
 * stored row by name. Deleting is checked as a change of Visibility on the stored rows rather than
 * as a removed row. The last list test stops the server to see the pages settle with no data.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalnoNor.Tests
{
    public class CategoryGroupTests
    {
        /// <summary>
        /// Returns the harness already on the opened list; the caller owns it and disposes it
        /// through its using block.
        /// </summary>
        static AppHarness owner(string menuEntry, string shown)
        {
            var phone = new AppHarness();
            phone.SignIn("5550000013", "owner123");
            phone.WaitFor("MANAGEMENT");
            phone.Open(menuEntry, shown);
            return phone;
        }

        static JObject row(AppHarness phone, string table, string name)
        {
            // Single throws when no row or more than one row has the name, so each name a test
            // looks up must be unique in its table.
            return phone.Server.Rows(table).Single(r => (string)r["Name"] == name);
        }

        /// <summary>
        /// Stops after tapping Send without waiting for the result, so each caller either waits for
        /// the new row itself or keeps typing into a dialog that stayed open.
        /// </summary>
        static void add(AppHarness phone, string toolbarItem, string name)
        {
            phone.Tap(toolbarItem);
            phone.WaitFor("entry: ");
            phone.Type("entry", name);
            phone.Tap("Send");
        }

        [Fact]
        public void TheOwnerAddsACategoryAndASubCategoryThatShowOnTheListAndInTheMenu()
        {
            using (var phone = owner("categories", "- Offers"))
            {
                add(phone, "New category", "Clubs");
                phone.WaitFor("- Clubs");
                phone.Tap("News");
                add(phone, "Add sub-category", "Local");
                // A sub-category is listed indented under its parent, so this wait checks that the
                // new row sits right under News.
                var screen = phone.WaitFor("- News\n-         Local\n");
                Assert.Contains("\nclubs\n", screen);
                Assert.Contains("\nnews\nlocal\n", screen);
                // _Parent 0 marks a top-level category; Local carries 1, the value expected for
                // News, which was selected when Local was added.
                Assert.Equal(0, (int)row(phone, "Category", "Clubs")["_Parent"]);
                Assert.Equal(1, (int)row(phone, "Category", "Local")["_Parent"]);
            }
        }

        [Fact]
        public void DeletingACategoryHidesItWithItsChildren()
        {
            using (var phone = owner("categories", "- Offers"))
            {
                phone.Tap("Events");
                phone.Tap("Delete");
                phone.WaitFor("Delete the category?");
                phone.Tap("Delete");
                var screen = phone.App.WaitFor(s => s.Contains("- News") && !s.Contains("Events"), AppHarness.Timeout);
                // The fragment matches both the capitalised list row and a lower-case menu entry
                // for the child, so neither may remain.
                Assert.DoesNotContain("oncerts", screen);
                Assert.Contains("- News", screen);
                // Deleting keeps the rows: the category and its child turn Hidden while the
                // sibling stays Visible.
                Assert.Equal("Hidden", (string)row(phone, "Category", "Events")["Visibility"]);
                Assert.Equal("Hidden", (string)row(phone, "Category", "Concerts")["Visibility"]);
                Assert.Equal("Visible", (string)row(phone, "Category", "News")["Visibility"]);
            }
        }

        [Fact]
        public void OnlyATopLevelCategoryTakesASubCategory()
        {
            using (var phone = owner("categories", "- Offers"))
            {
                // Concerts sits under Events, so this selection is not a top-level category.
                phone.Tap("Concerts");
                phone.Tap("Add sub-category");
                // The list is still there to tap: no dialog opened over it.
                phone.Tap("Offers");
                phone.Tap("Add sub-category");
                // With a top-level category selected, the same toolbar item does open the dialog.
                phone.WaitFor("New sub-category");
            }
        }

        [Fact]
        public void ABlankNameAddsNoCategoryAndNoGroup()
        {
            using (var phone = owner("categories", "- Offers"))
            {
                // The count is taken before any add, so the later check proves the blank name
                // added no row.
                int categories = phone.Server.Rows("Category").Count;
                add(phone, "New category", "   ");
                // The dialog stays open for a name, and only that one is added.
                phone.Type("entry", "Clubs");
                phone.Tap("Send");
                phone.WaitFor("- Clubs");
                Assert.Equal(categories + 1, phone.Server.Rows("Category").Count);
                phone.Open("groups", "- Volunteers");
                int groups = phone.Server.Rows("Group").Count;
                // Groups use a toolbar item named New, and a blank group name is refused in the
                // same way.
                add(phone, "New", "   ");
                phone.Type("entry", "Choir");
                phone.Tap("Send");
                phone.WaitFor("- Choir");
                Assert.Equal(groups + 1, phone.Server.Rows("Group").Count);
            }
        }

        [Fact]
        public void WithNoAnswerFromTheServerTheOwnersListsOpenEmptyInsteadOfStayingBusy()
        {
            using (var phone = owner("announcements", "- Welcome"))
            {
                // The server stops only after the owner is signed in and on a page, so every list
                // opened below meets failing requests.
                phone.Server.Stop();
                foreach (var (entry, title) in new[] { ("groups", "Groups"), ("categories", "Categories"), ("members", "Members"), ("messages", "Chats") })
                {
                    phone.Tap(entry);
                    var screen = phone.App.WaitFor(s => s.StartsWith("== " + title + " ==\n") && !s.Contains("(busy)"), AppHarness.Timeout);
                    // The text is cut at the menu marker so only the part above the menu is
                    // checked for rows.
                    Assert.DoesNotContain("\n- ", screen.Substring(0, screen.IndexOf("-- menu --")));
                }
            }
        }

        [Fact]
        public void TheOwnerAddsAndDeletesAGroupAndSeesAGroupsMembers()
        {
            using (var phone = owner("groups", "- Volunteers"))
            {
                add(phone, "New", "Choir");
                phone.WaitFor("- Choir");
                Assert.Equal("Visible", (string)row(phone, "Group", "Choir")["Visibility"]);
                phone.Tap("Choir");
                phone.Tap("Delete");
                phone.WaitFor("Delete the group?");
                phone.Tap("Delete");
                phone.App.WaitFor(s => s.Contains("- Volunteers") && !s.Contains("Choir"), AppHarness.Timeout);
                Assert.Equal("Hidden", (string)row(phone, "Group", "Choir")["Visibility"]);
                // The group icon opens the people of the Volunteers group, as the header checked
                // below shows.
                phone.Tap("groupicon.png");
                var screen = phone.WaitFor("- Deniz Member");
                Assert.Contains("== 'Volunteers' people in the group ==", screen);
            }
        }
    }
}
