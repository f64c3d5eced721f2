// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: a headless Android platform for Xamarin.Forms on the main loop.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Both arguments are ignored here, whereas Xamarin.Forms keeps the activity as the Android
        /// context that its platform code uses.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices(Looper.MainLooper);
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new HeadlessSystemResources());
        }
    }

    sealed class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly Looper looper;

        public HeadlessPlatformServices(Looper looper)
        {
            this.looper = looper;
        }

        public bool IsInvokeRequired => !looper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This is always Light in this stub, whereas Xamarin.Forms on Android follows the device's
        /// night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            looper.Post(action);
        }

        /// <summary>Calls back after each interval on the main loop for as long as the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            looper.PostDelayed(() =>
            {
                if (callback())
                    StartTimer(interval, callback);
            }, interval);
        }

        public Ticker CreateTicker()
        {
            return new LooperTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>The sizes in scaled pixels that Android's text appearances use.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 18;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>The headless device has no named platform colors.</summary>
        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>Null when the server does not answer with success, as the platform does.</summary>
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken);
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync();
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            // This only writes the address to the console, whereas Xamarin.Forms starts an Android
            // activity to view it.
            Console.Out.WriteLine("browser: " + uri);
        }

        public void QuitApplication()
        {
            looper.Quit();
        }

        /// <summary>There are no native views: a view measures as the room its text takes at its font size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Xamarin.Forms gets this size from the native renderer, but this stub estimates it
            // from the text alone and ignores the height constraint. For example, a Button reading
            // Sign in (7 characters) at font size 14 is 7 × 14 × 0.5 = 49 wide, capped at the
            // width constraint, and 14 × 1.2 = 16.8 tall.
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as InputView)?.Placeholder ?? "";
            double fontSize = (view as IFontElement)?.FontSize ?? 14;
            return new SizeRequest(new Size(Math.Min(text.Length * fontSize * 0.5, widthConstraint), fontSize * 1.2));
        }
    }

    /// <summary>Animation frames every 16 ms on the main loop while any animation runs.</summary>
    sealed class LooperTicker : Ticker
    {
        int generation;

        protected override void EnableTimer()
        {
            int mine = ++generation;
            Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (mine != generation)
                    return false;
                SendSignals();
                return mine == generation;
            });
        }

        protected override void DisableTimer()
        {
            generation++;
        }
    }

    /// <summary>A 1080x1920 phone screen at 3 pixels per scaled pixel, held upright.</summary>
    sealed class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// The screen size is fixed here, whereas Xamarin.Forms reads the device's display metrics.
        /// With the scaling factor of 3, the scaled size below is 360 by 640.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => 3;
    }

    /// <summary>The device's text styles (Device.Styles keys) at the platform's named sizes.</summary>
    sealed class HeadlessSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = textStyle(NamedSize.Title);
            resources[Device.Styles.SubtitleStyleKey] = textStyle(NamedSize.Subtitle);
            resources[Device.Styles.BodyStyleKey] = textStyle(NamedSize.Body);
            resources[Device.Styles.CaptionStyleKey] = textStyle(NamedSize.Caption);
            resources[Device.Styles.ListItemTextStyleKey] = textStyle(NamedSize.Medium);
            resources[Device.Styles.ListItemDetailTextStyleKey] = textStyle(NamedSize.Small);
            return resources;
        }

        static Style textStyle(NamedSize size)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) });
            return style;
        }
    }

    /// <summary>The app's private store: a folder in its local application data.</summary>
    sealed class FolderStorage : IIsolatedStorageFile
    {
        static string full(string path)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage", path);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(full(path)));
            return Task.FromResult<Stream>(new FileStream(full(path), mode, access, share));
        }
    }
}
