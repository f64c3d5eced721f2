using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using GalnoNor.Droid;
using GalnoNor.NewControls;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalnoNor.Tests
{
    /// <summary>
    /// One phone with its own local storage, the app started through MainActivity on the Android stand-in,
    /// against a stub API server on a free loopback port.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        public readonly ApiServer Server;
        public Launcher App { get; private set; }
        readonly string home;

        public AppHarness(ApiServer server = null)
        {
            Server = server ?? new ApiServer(0);
            if (server == null)
                Server.Start();
            home = Path.Combine(Path.GetTempPath(), "galnonor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Helpers.Settings.ServerAddress = "127.0.0.1:" + Server.Port;
            Launch();
        }

        /// <summary>Starts the app as the launcher does and waits for the main page.</summary>
        public void Launch(Intent intent = null)
        {
            App = Launcher.Start(typeof(MainActivity), intent);
            WaitFor("-- menu --");
        }

        public string Screen => App.Screen;

        public string WaitFor(string text) => App.WaitFor(s => s.Contains(text), Timeout);

        public string WaitForGone(string text) => App.WaitFor(s => !s.Contains(text), Timeout);

        public void Tap(string text) => Assert.True(App.Tap(text), "no item '" + text + "' on:\n" + App.Screen);

        public void Type(string name, string text) => Assert.True(App.Type(name, text), "no field '" + name + "' on:\n" + App.Screen);

        /// <summary>Taps a menu entry and waits until the page it opens shows the given text.</summary>
        public string Open(string menuEntry, string shown)
        {
            Tap(menuEntry);
            return WaitFor(shown);
        }

        public void SignIn(string phone, string password)
        {
            Open("sign in", "entry textBox1");
            Type("textBox1", phone);
            Type("textBox2", password);
            Tap("Sign in");
        }

        /// <summary>The owner sends a request from another phone, through the app's Postman.</summary>
        public static async Task<Response> OwnerSends(int command, object bindings)
        {
            var postman = GalnoNor.App.Postman();
            var owner = await postman.loginPaketiGönder(GalnoNor.Views.Pages.Login.SignInPackage("5550000013", Methods.getMd5("owner123")));
            return await postman.sendPackage(new Request(command, new Dictionary<string, object> { { "SessionKey", (string)owner.Container["SessionKey"] }, { "Bindings", bindings } }));
        }

        /// <summary>The owner adds the members "Member 1" to "Member n" from another phone.</summary>
        public static Task<Response> AddMembers(int n) =>
            OwnerSends(248414470, Enumerable.Range(1, n).Select(i => new { _Owner = 13, GSM = "55500001" + i.ToString("00"), Name = "Member " + i, Level = 1 }).ToList());

        public void Dispose()
        {
            App?.Dispose();
            Server.Stop();
            try { Directory.Delete(home, true); } catch { }
        }
    }
}
