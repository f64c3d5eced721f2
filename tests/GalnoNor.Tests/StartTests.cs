/*
 * Starts the app harness as a guest and checks the screen for the home heading and each navigation
 * entry, and that "Members meeting" does not appear.
 */
using Xunit;

namespace GalnoNor.Tests
{
    public class StartTests
    {
        [Fact]
        public void AGuestReachesTheMainPageWithTheServersCategoriesAndAnnouncements()
        {
            using (var phone = new AppHarness())
            {
                // Every assertion below checks this one value returned by WaitFor for "Welcome",
                // not a later screen.
                var screen = phone.WaitFor("Welcome");
                Assert.Contains("== Home ==", screen);
                foreach (var entry in new[] { "home", "news", "events", "concerts", "offers", "sign in", "register" })
                    Assert.Contains(entry, screen);
                Assert.DoesNotContain("Members meeting", screen);
            }
        }
    }
}
