/*
 * Tests the owner's add-announcement page and who then sees the result: picture handling, checks
 * on empty fields, deletion, and visibility by level and group. OpenAddPage signs in as the owner
 * and opens the add page. Results are checked in the stub server's Announcement rows. To see the
 * app as another visitor would, a test disposes the owner's app and starts a second AppHarness on
 * the same server; that harness has a new home folder and so starts signed out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using SkiaSharp;
using Xunit;

namespace GalnoNor.Tests
{
    public class AnnouncementTests
    {
        /// <summary>Signs in as the owner and opens the add-announcement page.</summary>
        static void OpenAddPage(AppHarness phone)
        {
            phone.SignIn("5550000013", "owner123");
            phone.WaitFor("add announcement");
            phone.Open("add announcement", "addimageicon.png");
        }

        [Fact]
        public async Task TheOwnerAddsAnAnnouncementWithARotatedPictureThatAGuestSeesWithItOnHome()
        {
            using (var phone = new AppHarness())
            {
                // The picture is written under the app's local storage before the page opens,
                // where the add-image tap is expected to find it.
                var pictures = Directory.CreateDirectory(Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "Pictures")).FullName;
                // A 1200×600 picture is wider than tall; after one rotation it becomes 600×1200,
                // and the stored 300×600 checked below is that picture scaled by half.
                using (var bitmap = new SKBitmap(1200, 600))
                {
                    bitmap.Erase(SKColors.SteelBlue);
                    using (var png = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                        File.WriteAllBytes(Path.Combine(pictures, "photo.png"), png.ToArray());
                }
                OpenAddPage(phone);
                phone.Tap("addimageicon.png");
                // This icon turns the chosen picture once before it is sent.
                phone.Tap("repeatimageicon.png");
                phone.Type("textBox1", "Open day");
                phone.Type("textBox2", "Come and visit us.");
                phone.Tap("Gönder");
                var screen = phone.WaitFor("Content added.");
                // After sending, the title entry shows its "(Title)" placeholder again and the
                // text editor is empty.
                Assert.Contains("entry textBox1: (Title)\neditor textBox2: \n", screen);

                var row = phone.Server.Rows("Announcement").Single(r => (string)r["Title"] == "Open day");
                // Pickers left untouched give category 1, group 0 and level 0, and a new
                // announcement is Visible.
                Assert.Equal(new[] { "1", "0", "0", "Come and visit us.", "Visible" }, new[] { "_Category", "_Group", "Level", "Text", "Visibility" }.Select(k => (string)row[k]));
                var name = (string)row["Image"];
                var stored = await new HttpClient().GetByteArrayAsync("http://127.0.0.1:" + phone.Server.Port + "/gallery/Images/" + name);
                // The stored file is named by the lowercase hex MD5 of its own bytes plus ".jpg";
                // ToHexString returns uppercase, hence ToLowerInvariant.
                Assert.Equal(Convert.ToHexString(MD5.HashData(stored)).ToLowerInvariant() + ".jpg", name);
                using (var picture = SKBitmap.Decode(stored))
                    Assert.Equal((300, 600), (picture.Width, picture.Height));

                // Only the app is disposed; the server keeps running for the guest, and a harness
                // given an existing server does not start it again.
                phone.App.Dispose();
                using (var guest = new AppHarness(phone.Server))
                    Assert.Contains("- image: " + name + " | ", guest.App.WaitFor(s => s.Contains("image: " + name), AppHarness.Timeout));
            }
        }

        [Fact]
        public void TheOwnerDeletesAnAnnouncementAndItLeavesTheListAndHome()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000013", "owner123");
                phone.WaitFor("announcements");
                phone.Open("announcements", "- Welcome");
                phone.Tap("Welcome");
                // The first Delete only asks for confirmation; the second one, in the dialog,
                // confirms.
                phone.Tap("Delete");
                Assert.Contains("'Welcome' \nDelete the announcement?", phone.WaitFor("[Cancel]"));
                phone.Tap("Delete");
                var screen = phone.App.WaitFor(s => s.StartsWith("== Announcements ==") && !s.Contains("- Welcome"), AppHarness.Timeout);
                Assert.Contains("- Season video", screen);
                // Deleting does not remove the row; it stays on the server with Visibility set to
                // Hidden.
                Assert.Equal("Hidden", (string)phone.Server.Rows("Announcement").Single(r => (int)r["_Id"] == 1)["Visibility"]);

                phone.Tap("home");
                // Home must also drop the announcement, so the wait goes on until the list below
                // it has loaded.
                screen = phone.App.WaitFor(s => s.StartsWith("== Home ==") && s.Contains("Season video"), AppHarness.Timeout);
                Assert.DoesNotContain("Welcome", screen);
            }
        }

        [Fact]
        public void AnAnnouncementWithoutTitleOrTextIsNotSent()
        {
            using (var phone = new AppHarness())
            {
                OpenAddPage(phone);
                // Both fields are empty on this first tap.
                phone.Tap("Gönder");
                Assert.Contains("You must fill in all fields.", phone.WaitFor("-- dialog:"));
                phone.Tap("OK");
                phone.WaitForGone("-- dialog:");
                phone.Type("textBox1", "Open day");
                // Text made only of spaces counts as empty.
                phone.Type("textBox2", "  ");
                phone.Tap("Gönder");
                Assert.Contains("You must fill in all fields.", phone.WaitFor("-- dialog:"));
                // The table still holds the same 4 rows, so neither attempt was sent.
                Assert.Equal(4, phone.Server.Rows("Announcement").Count);
            }
        }

        [Fact]
        public async Task AGroupsAnnouncementIsListedOnlyToThatGroupsMembers()
        {
            using (var phone = new AppHarness())
            {
                // The two announcements are added from the owner's other session, each with only a
                // category, a group and a title.
                foreach (var (group, title) in new[] { (1, "Volunteers day"), (2, "Choir rehearsal") })
                    await AppHarness.OwnerSends(248414466, new Dictionary<string, object> { { "_Category", 1 }, { "_Group", group }, { "Title", title } });
                phone.SignIn("5550000014", "member123");
                phone.WaitFor("my profile");
                // Open waits for the group 1 announcement, so its absence from the list is not
                // mistaken for a list that has not loaded.
                Assert.DoesNotContain("Choir rehearsal", phone.Open("news", "Volunteers day"));
            }
        }

        [Fact]
        public void AMembersOnlyAnnouncementIsNotListedForAGuest()
        {
            using (var phone = new AppHarness())
            {
                OpenAddPage(phone);
                // Choosing "Members" and a group stores level 1 with that group, as the next
                // assertion shows.
                phone.Type("picker2", "Members");
                phone.Type("picker3", "Volunteers");
                phone.Type("textBox1", "Choir night");
                phone.Type("textBox2", "Volunteers sing on Monday.");
                phone.Tap("Gönder");
                phone.WaitFor("Content added.");
                var row = phone.Server.Rows("Announcement").Single(r => (string)r["Title"] == "Choir night");
                Assert.Equal((1, 1), ((int)row["Level"], (int)row["_Group"]));
                phone.Tap("OK");
                phone.WaitForGone("-- dialog:");
                // Switching back to "Everyone" stores level 0 and group 0, even though picker3
                // still shows the group chosen before.
                phone.Type("picker2", "Everyone");
                phone.Type("textBox1", "Open rehearsal");
                phone.Type("textBox2", "Everyone may listen.");
                phone.Tap("Gönder");
                phone.WaitFor("Content added.");
                row = phone.Server.Rows("Announcement").Single(r => (string)r["Title"] == "Open rehearsal");
                Assert.Equal((0, 0), ((int)row["Level"], (int)row["_Group"]));
                phone.Tap("OK");
                // The owner still sees the members-only announcement in news.
                phone.Open("news", "Choir night");

                phone.App.Dispose();
                using (var guest = new AppHarness(phone.Server))
                {
                    // Home for a guest lists the announcement open to everyone.
                    Assert.Contains("Open rehearsal", guest.App.WaitFor(s => s.StartsWith("== Home ==") && s.Contains("Welcome"), AppHarness.Timeout));
                    guest.Tap("news");
                    var news = guest.App.WaitFor(s => s.StartsWith("== news ==") && s.Contains("Welcome"), AppHarness.Timeout);
                    Assert.Contains("Open rehearsal", news);
                    // The members-only announcement is missing from a guest's news list.
                    Assert.DoesNotContain("Choir night", news);
                }
            }
        }
    }
}
