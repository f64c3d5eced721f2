// Stand-in for the Android device's home screen: starts the installed app's launcher activity, runs its main loop, and passes on touch typed on the console.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;

namespace Launcher
{
    static class Program
    {
        /// <summary>
        /// Arguments Key=Value go into the app's preferences before it starts. Then each line read is
        /// a touch: "tap TEXT", "type NAME TEXT", "refresh" (a pull down on the list), "back", "home" (the app to the background),
        /// "notification" (a tap on the last notification in the shade) or "quit".
        /// </summary>
        static int Main(string[] args)
        {
            var activityType = launcherActivity();
            foreach (var arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq > 0)
                    Plugin.Settings.CrossSettings.Current.AddOrUpdateValue(arg.Substring(0, eq), arg.Substring(eq + 1));
            }

            var launcher = new Android.App.Launcher(activityType);
            new Thread(() => touch(launcher)) { IsBackground = true }.Start();
            launcher.Loop();
            return launcher.Crash == null ? 0 : 1;
        }

        static void touch(Android.App.Launcher launcher)
        {
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                line = line.Trim();
                if (line.StartsWith("tap "))
                    launcher.Tap(line.Substring(4).Trim());
                else if (line.StartsWith("type "))
                {
                    var rest = line.Substring(5).Trim();
                    int space = rest.IndexOf(' ');
                    launcher.Type(space < 0 ? rest : rest.Substring(0, space), space < 0 ? "" : rest.Substring(space + 1));
                }
                else if (line == "refresh")
                    launcher.Refresh();
                else if (line == "back")
                    launcher.Back();
                else if (line == "home")
                    launcher.Background();
                else if (line == "notification")
                {
                    if (Android.App.Launcher.Notifications.Count > 0)
                        launcher.Open(Android.App.Launcher.Notifications.Last());
                }
                else if (line.Length > 0)
                    Console.Out.WriteLine("commands: tap TEXT | type NAME TEXT | refresh | back | home | notification | quit");
            }
            launcher.Dispose();
        }

        /// <summary>The activity marked MainLauncher in the app's assemblies beside the launcher.</summary>
        static Type launcherActivity()
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException x)
                {
                    types = x.Types.Where(t => t != null).ToArray();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                var activity = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (activity != null)
                    return activity;
            }
            throw new InvalidOperationException("No activity is marked MainLauncher = true.");
        }
    }
}
