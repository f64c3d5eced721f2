// Stand-in for Plugin.Share: the browser is the console, which shows the address it is asked to open.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class BrowserOptions
    {
        public bool ChromeShowTitle { get; set; }
        public bool UseSafariReaderMode { get; set; }
        public bool UseSafariWebViewController { get; set; }
    }

    public interface IShare
    {
        Task<bool> OpenBrowser(string url, BrowserOptions options = null);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new ConsoleShare();
    }

    class ConsoleShare : IShare
    {
        // The options only style the phone's browsers, so the console ignores them.
        public Task<bool> OpenBrowser(string url, BrowserOptions options = null)
        {
            Console.Out.WriteLine("browser: " + url);
            return Task.FromResult(true);
        }
    }
}
