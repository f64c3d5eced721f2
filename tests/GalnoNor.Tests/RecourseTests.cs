/*
 * Checks how the owner handles membership applications. ApplyAndReview has a guest apply, then
 * signs in as the owner and opens the application list; each test then confirms the request,
 * rejects it or opens an empty list. Results are read from the server's Recourse and Member tables
 * and from the applicant's later sign-in.
 */
using System.Linq;
using Xunit;

namespace GalnoNor.Tests
{
    public class RecourseTests
    {
        /// <summary>A guest applies through Register, then the owner signs in and opens the applications.</summary>
        static string ApplyAndReview(AppHarness phone)
        {
            AccountTests.Apply(phone, "Ali Veli", "ali@example.com", "5551234567", "secret1", "secret1");
            phone.Tap("Register");
            phone.WaitFor("Subscription request sent.");
            phone.Tap("OK");
            phone.SignIn("5550000013", "owner123");
            // The management menu shows a count of 1 next to applications while the request waits.
            Assert.Contains("applications\n1\n", phone.WaitFor("MANAGEMENT"));
            phone.Tap("applications");
            return phone.WaitFor("- Ali Veli | ali@example.com | 5551234567 |");
        }

        [Fact]
        public void TheOwnerConfirmsAnApplicationAndTheApplicantSignsInAsAMember()
        {
            using (var phone = new AppHarness())
            {
                // The count shown in the menu is not part of the applications page.
                Assert.DoesNotContain("applications\n1\n", ApplyAndReview(phone));

                phone.Tap("confirmicon.png");
                Assert.Contains("İçerik yok", phone.WaitForGone("Ali Veli"));
                // Confirming removes the request and creates a member at Level 1 with the
                // applicant's name and e-mail.
                Assert.Empty(phone.Server.Rows("Recourse"));
                var member = phone.Server.Rows("Member").Single(m => (string)m["GSM"] == "5551234567");
                Assert.Equal(1, (int)member["Level"]);
                Assert.Equal("Ali Veli", (string)member["Name"]);
                Assert.Equal("ali@example.com", (string)member["email"]);
                Assert.Equal("Male", (string)member["Gender"]);

                phone.Tap("exit");
                phone.WaitFor("sign in");
                phone.SignIn("5551234567", "secret1");
                var screen = phone.WaitFor("exit");
                Assert.Contains("my profile", screen);
                // The new account gets the member menu, not the owner's management section.
                Assert.DoesNotContain("MANAGEMENT", screen);
            }
        }

        [Fact]
        public void TheOwnerRejectsAnApplicationWithoutMakingAMember()
        {
            using (var phone = new AppHarness())
            {
                ApplyAndReview(phone);
                phone.Tap("rejectedicon.png");
                Assert.Contains("İçerik yok", phone.WaitForGone("Ali Veli"));
                Assert.Empty(phone.Server.Rows("Recourse"));
                // Rejecting also removes the request, and no member is created with that phone
                // number.
                Assert.DoesNotContain(phone.Server.Rows("Member"), m => (string)m["GSM"] == "5551234567");
            }
        }

        [Fact]
        public void WithNoApplicationsTheListIsEmpty()
        {
            using (var phone = new AppHarness())
            {
                phone.SignIn("5550000013", "owner123");
                phone.WaitFor("MANAGEMENT");
                phone.Tap("applications");
                // The heading followed straight by the menu marker means the list has no rows.
                var screen = phone.App.WaitFor(s => s.StartsWith("== Applications ==\n-- menu --"), AppHarness.Timeout);
                Assert.DoesNotContain("(busy)", screen);
            }
        }
    }
}
