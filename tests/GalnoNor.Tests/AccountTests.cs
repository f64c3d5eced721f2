/*
 * Exercises sign-in, sign-out and registration by reading each screen as rendered text and
 * searching it for menu entries, field lines such as "entry textBox1: " and dialog blocks that
 * start with "-- dialog:". Apply fills the Register form, and Answer taps a button, captures the
 * alert it raises and dismisses it, so one test can check several messages in a row on the same
 * page. Each test gets its own AppHarness, so it starts signed out with empty local storage.
 * Server-side results are read from the stub's Rows, and stored passwords are compared with
 * Methods.getMd5 of the typed text.
 */
using System.Linq;
using GalnoNor.NewControls;
using Xunit;

namespace GalnoNor.Tests
{
    public class AccountTests
    {
        /// <summary>Fills the Register form; the caller taps Register.</summary>
        internal static void Apply(AppHarness phone, string name, string email, string gsm, string password, string again)
        {
            // Open waits for the first field to show, so no Type call lands before the form
            // exists.
            phone.Open("register", "entry textBox1");
            phone.Type("textBox1", name);
            phone.Type("textBox2", email);
            phone.Type("textBox3", gsm);
            phone.Type("textBox4", password);
            phone.Type("textBox5", again);
            // Tests that later change a single field rely on every other field keeping the value
            // set here.
            phone.Type("picker1", "Male");
        }

        /// <summary>Taps the button, and gives and closes the alert it brings.</summary>
        static string Answer(AppHarness phone, string button)
        {
            phone.Tap(button);
            // The screen is captured while the alert is still up; after OK its text is gone.
            var screen = phone.WaitFor("-- dialog:");
            phone.Tap("OK");
            // Waiting for the alert to close keeps the next Type or Tap from being aimed at the
            // dialog instead of the page.
            phone.WaitForGone("-- dialog:");
            // Only the text from the dialog marker on is returned, so an assertion cannot match
            // the same words elsewhere on the page.
            return screen.Substring(screen.IndexOf("-- dialog:"));
        }

        [Fact]
        public void AMemberSignsInAndGetsTheMembersMenu()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000014", "member123");
                // SignIn only taps the button, so "exit" appearing is the sign that the signed-in
                // menu has loaded.
                var screen = phone.WaitFor("exit");
                Assert.Contains("my profile", screen);
                // The messages entry is followed on its own line by an unread count of 1.
                Assert.Contains("messages\n1\n", screen);
                Assert.DoesNotContain("sign in", screen);
                Assert.DoesNotContain("register", screen);
                Assert.DoesNotContain("MANAGEMENT", screen);
                // The phone keeps the password's fingerprint for the next start, not the password.
                string stored = null;
                // The test reads stored after Run returns.
                phone.App.Run(() => stored = GalnoNor.App.vt.getUser().Password);
                Assert.Equal(Methods.getMd5("member123"), stored);

                // "about us" is the company's, not the member's own profile.
                phone.Open("about us", "Web page\nhttps://www.example.com");
                // The member's own name must not appear on the company page.
                Assert.DoesNotContain("deniz", phone.WaitFor("image: company.png\nWe are a small company that shares news with its members."));
            }
        }

        [Fact]
        public void TheOwnerSignsInToTheManagementMenuAndSignsOutToTheGuestMenu()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000013", "owner123");
                var screen = phone.WaitFor("MANAGEMENT");
                foreach (var entry in new[] { "my profile", "messages", "applications", "members", "groups", "exit" })
                    Assert.Contains(entry, screen);
                Assert.DoesNotContain("sign in", screen);

                phone.Tap("exit");
                // The signed-in menu has no "sign in", so requiring it together with "Welcome"
                // waits out any screen left over from before the tap.
                screen = phone.App.WaitFor(s => s.Contains("sign in") && s.Contains("Welcome"), AppHarness.Timeout);
                Assert.Contains("register", screen);
                Assert.DoesNotContain("MANAGEMENT", screen);
                Assert.DoesNotContain("exit", screen);
            }
        }

        [Fact]
        public void SignInNeedsBothFieldsAndTheRightPassword()
        {
            using (var phone = new AppHarness())
            {
                phone.Open("sign in", "entry textBox1");
                phone.Type("textBox1", "5550000014");
                // Only the phone field is filled, so the empty-field check is the one that fires.
                Assert.Contains("You must fill in all fields.", Answer(phone, "Sign in"));

                // textBox1 keeps the phone number, so this attempt fails only on the wrong
                // password.
                phone.Type("textBox2", "member124");
                Assert.Contains("Sign in failed.", Answer(phone, "Sign in"));
                var screen = phone.Screen;
                // A failed sign-in leaves the Sign in page and the guest menu in place.
                Assert.Contains("== Sign in ==", screen);
                Assert.Contains("register", screen);
                Assert.DoesNotContain("exit", screen);
            }
        }

        [Fact]
        public void AGuestsApplicationReachesTheServerAndTheFormIsCleared()
        {
            using (var phone = new AppHarness())
            {
                Apply(phone, "Ali Veli", "ali@example.com", "5551234567", "secret1", "secret1");
                Assert.Contains("Subscription request sent.", Answer(phone, "Register"));
                // An empty value after the field name shows the form was cleared after it was
                // sent.
                Assert.Contains("entry textBox1: \n", phone.Screen);
                Assert.Contains("entry textBox5: \n", phone.Screen);

                // Single also checks that exactly one application row reached the server.
                var recourse = phone.Server.Rows("Recourse").Single();
                Assert.Equal("5551234567", (string)recourse["GSM"]);
                Assert.Equal("Ali Veli", (string)recourse["Name"]);
                Assert.Equal("ali@example.com", (string)recourse["email"]);
                Assert.Equal("Male", (string)recourse["Gender"]);
                // The server gets the MD5 fingerprint of the password, not the password itself.
                Assert.Equal(Methods.getMd5("secret1"), (string)recourse["Password"]);
            }
        }

        [Fact]
        public void RegisterRefusesAnIncompleteOrInvalidApplication()
        {
            using (var phone = new AppHarness())
            {
                Apply(phone, "Ali Veli", "ali@example.com", "5551234567", "secret1", "secret1");
                // Each step repairs the field broken in the step before and breaks the next one,
                // so the checks run one at a time in the order: empty field, e-mail, password
                // match, phone.
                phone.Type("textBox1", "");
                Assert.Contains("You must fill in all fields.", Answer(phone, "Register"));

                phone.Type("textBox1", "Ali Veli");
                phone.Type("textBox2", "ali.example.com");
                Assert.Contains("The e-mail address is not valid.", Answer(phone, "Register"));

                phone.Type("textBox2", "ali@example.com");
                phone.Type("textBox5", "secret2");
                Assert.Contains("The passwords do not match.", Answer(phone, "Register"));

                phone.Type("textBox5", "secret1");
                // Nine digits are refused, and the field is emptied after the refusal.
                phone.Type("textBox3", "555123456");
                Assert.Contains("The phone number is not valid.", Answer(phone, "Register"));
                Assert.Contains("entry textBox3: \n", phone.Screen);
                // None of the refused attempts created a row.
                Assert.Empty(phone.Server.Rows("Recourse"));
            }
        }

        [Fact]
        public void TheLicenceLabelOnRegisterOpensTheAgreementText()
        {
            using (var phone = new AppHarness())
            {
                phone.Open("register", "Program license agreement");
                phone.Tap("Program license agreement");
                var screen = phone.WaitFor("== Program license agreement ==");
                Assert.Contains("By registering and using this application you agree to these terms.", screen);
                Assert.Contains("provided \"as is\", without warranty of any kind", screen);
            }
        }
    }
}
