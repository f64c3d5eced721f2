/*
 * Follows a member through the profile pages: the public about page, editing the profile with a
 * new picture, and changing the password. signIn, openChangePassword and sendPasswords walk the
 * forms in order, and memberPassword reads the stored password of member 14 so that a refused
 * change can be told from an accepted one. Results are checked on the screen, in the server's
 * About, SocialNetwork and Member rows, and again after signing out or restarting the app.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using PCLStorage;
using SkiaSharp;
using Xunit;

namespace GalnoNor.Tests
{
    public class ProfileTests
    {
        const string NewPasswordMd5 = "fcbce94b2ec1b5e41383ce8d5cc5dadb"; // MD5 of "newpass1"

        static void signIn(AppHarness phone)
        {
            phone.SignIn("5550000014", "member123");
            phone.WaitFor("my profile");
        }

        static void openChangePassword(AppHarness phone)
        {
            signIn(phone);
            phone.Open("my profile", "[Change password]");
            phone.Tap("Change password");
            // Waiting for the third field makes sure all three entries exist before sendPasswords
            // types into them.
            phone.WaitFor("entry textBox3");
        }

        static void sendPasswords(AppHarness phone, string current, string password, string again)
        {
            phone.Type("textBox1", current);
            phone.Type("textBox2", password);
            phone.Type("textBox3", again);
            phone.Tap("sendicon.png");
        }

        static string memberPassword(AppHarness phone) => (string)phone.Server.Rows("Member").Single(r => (int)r["_Id"] == 14)["Password"];

        [Fact]
        public void AGuestOpensTheCompanysAboutPageAndItsLinksOpenInTheBrowser()
        {
            // There is no sign-in here: the about page is open to a guest.
            using (var phone = new AppHarness())
            {
                var screen = phone.Open("about us", "We are a small company that shares news with its members.");
                for (int i = 1; i <= 5; i++)
                    Assert.Contains("Social network " + i + "\nhttps://social" + i + ".example.com/company", screen);
                Assert.Contains("Web page\nhttps://www.example.com", screen);

                var console = Console.Out;
                var browser = new StringWriter();
                Console.SetOut(browser);
                // Console output is restored in finally, so a failing tap does not leave later
                // tests writing into this StringWriter.
                try { phone.Tap("https://www.example.com"); } finally { Console.SetOut(console); }
                // A tapped link shows up as a "browser:" line on the console, which is why the
                // output is captured here.
                Assert.Contains("browser: https://www.example.com", browser.ToString());
            }
        }

        [Fact]
        public void AMemberEditsTheProfileWithANewPictureAndSeesItAfterSigningInAgain()
        {
            using (var phone = new AppHarness())
            {
                // A blank 600×450 PNG is written to the app's local Pictures folder before the
                // picture is tapped.
                var pictures = Path.Combine(FileSystem.Current.LocalStorage.Path, "Pictures");
                Directory.CreateDirectory(pictures);
                using (var bitmap = new SKBitmap(600, 450))
                using (var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                    File.WriteAllBytes(Path.Combine(pictures, "photo.png"), data.ToArray());

                signIn(phone);
                var screen = phone.Open("my profile", "[Edit profile]");
                Assert.Contains("Deniz Member\nPhone number\n5550000014\nE-mail\nmember@example.com\nWho am I\nI sing in the choir.\nSocial network 1\nhttps://social1.example.com/deniz\n[Edit profile]", screen);

                phone.Tap("Edit profile");
                phone.WaitFor("== Edit profile ==\nimage: member.png");
                phone.Tap("image: member.png");
                // The default member.png goes away once the new picture has been chosen.
                phone.WaitForGone("image: member.png");
                phone.Type("textBox1", "I like music");
                phone.Type("textBox2", "deniz@example.org");
                // textBox3 to textBox8 are the six links, social networks 1 to 5 and then the web
                // page, so textBox7 lands in SocialNetwork_5 and textBox8 in WebPage.
                for (int i = 3; i <= 8; i++)
                    phone.Type("textBox" + i, "https://s" + i + ".example.org");
                phone.Tap("sendicon.png");
                screen = phone.WaitFor("Profile updated.");
                Assert.Contains("== My profile ==\nimage: ", screen);
                Assert.Contains("E-mail\ndeniz@example.org\nWho am I\nI like music\nSocial network 1\nhttps://s3.example.org", screen);

                var about = phone.Server.Rows("About").Single(r => (int)r["_Owner"] == 14);
                var social = phone.Server.Rows("SocialNetwork").Single(r => (int)r["_Member"] == 14);
                Assert.Equal("I like music", (string)about["Info"]);
                Assert.Equal("https://s7.example.org", (string)social["SocialNetwork_5"]);
                Assert.Equal("https://s8.example.org", (string)social["WebPage"]);
                Assert.Equal("deniz@example.org", (string)phone.Server.Rows("Member").Single(r => (int)r["_Id"] == 14)["email"]);
                // The thumbnail is fetched over HTTP from the test server by the file name stored
                // in About.Image.
                var thumb = new HttpClient().GetByteArrayAsync("http://127.0.0.1:" + phone.Server.Port + "/app/Images/Thumbnails/" + (string)about["Image"]).Result;
                using (var uploaded = SKBitmap.Decode(thumb))
                    Assert.Equal((300, 225), (uploaded.Width, uploaded.Height));

                phone.Tap("OK");
                phone.Tap("exit");
                phone.WaitFor("register");
                signIn(phone);
                screen = phone.Open("my profile", "I like music");
                // After signing in again, the profile shows the same image name the server stored.
                Assert.Contains("image: " + (string)about["Image"], screen);
                Assert.Contains("Web page\nhttps://s8.example.org", screen);
            }
        }

        [Fact]
        public void AProfileWithABadEmailIsRefused()
        {
            using (var phone = new AppHarness())
            {
                signIn(phone);
                phone.Open("my profile", "[Edit profile]");
                phone.Tap("Edit profile");
                phone.WaitFor("entry textBox8");
                // The address has no "@", so it must be refused before anything is stored.
                phone.Type("textBox2", "deniz.example.org");
                phone.Tap("sendicon.png");
                var screen = phone.WaitFor("The e-mail address is not valid.");
                Assert.Contains("== Edit profile ==", screen);
                Assert.Equal("member@example.com", (string)phone.Server.Rows("Member").Single(r => (int)r["_Id"] == 14)["email"]);
            }
        }

        [Fact]
        public void AWrongCurrentPasswordEmptyFieldsOrAMismatchChangeNothing()
        {
            using (var phone = new AppHarness())
            {
                // The stored value is read before any attempt, so the final check proves none of
                // the three tries changed it.
                var stored = memberPassword(phone);
                openChangePassword(phone);
                // Three refusals come in turn: an empty current password, new passwords that
                // differ, and a wrong current password; OK closes each alert so the form takes the
                // next try.
                sendPasswords(phone, "", "newpass1", "newpass1");
                phone.WaitFor("You must fill in all fields.");
                phone.Tap("OK");
                sendPasswords(phone, "member123", "newpass1", "newpass2");
                phone.WaitFor("The passwords do not match.");
                phone.Tap("OK");
                sendPasswords(phone, "member124", "newpass1", "newpass1");
                var screen = phone.WaitFor("The current password is incorrect.");
                Assert.Contains("== Change password ==", screen);
                Assert.Equal(stored, memberPassword(phone));
            }
        }

        [Fact]
        public void AMemberChangesThePasswordAndTheNextStartAndAHandSignInUseTheNewOne()
        {
            using (var phone = new AppHarness())
            {
                openChangePassword(phone);
                sendPasswords(phone, "member123", "newpass1", "newpass1");
                Assert.Contains("== My profile ==", phone.WaitFor("Password updated."));
                // The stored Password column must equal NewPasswordMd5, not the typed text.
                Assert.Equal(NewPasswordMd5, memberPassword(phone));
                // The session key is kept so the restart can be shown to open a new session.
                var session = Helpers.Settings.SessionKey;

                phone.App.Dispose();
                // Launch starts the app again on the same server; reaching the menu without
                // signing in shows the next start works with the new password.
                phone.Launch();
                Assert.NotEqual(session, Helpers.Settings.SessionKey);
                phone.WaitFor("my profile");

                phone.Tap("exit");
                phone.WaitFor("register");
                phone.SignIn("5550000014", "member123");
                phone.WaitFor("Sign in failed.");
                phone.Tap("OK");
                // Only the password field is retyped; the number typed by the failed SignIn is
                // still in place.
                phone.Type("textBox2", "newpass1");
                phone.Tap("Sign in");
                phone.WaitFor("my profile");
            }
        }
    }
}
