// Stand-in for Android and Xamarin.Android (Mono.Android): the device's main loop, contexts, activities, services, intents, bundles and notifications.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.OS
{
    /// <summary>
    /// The main thread's message loop: posted work and due timers run one at a time on the thread
    /// that called Loop, which also runs the continuations of awaits started on it.
    /// </summary>
    public sealed class Looper
    {
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<KeyValuePair<long, Action>> timers = new List<KeyValuePair<long, Action>>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        bool quit;

        /// <summary>Runs each time the loop has done all the work that is due (after a burst).</summary>
        internal event Action Idle;

        public static Looper MainLooper { get; private set; }

        Thread thread;

        /// <summary>Makes the calling thread the main thread, with its own loop and SynchronizationContext.</summary>
        public static Looper Prepare()
        {
            var looper = new Looper { thread = Thread.CurrentThread };
            MainLooper = looper;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(looper));
            return looper;
        }

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public void PostDelayed(Action action, TimeSpan delay)
        {
            lock (gate)
            {
                long due = clock.ElapsedMilliseconds + (long)delay.TotalMilliseconds;
                int i = timers.FindIndex(t => t.Key > due);
                timers.Insert(i < 0 ? timers.Count : i, new KeyValuePair<long, Action>(due, action));
                Monitor.PulseAll(gate);
            }
        }

        public void Quit()
        {
            lock (gate)
            {
                quit = true;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the loop until Quit. An exception thrown by posted work ends the loop (the app crashes).</summary>
        public void Loop()
        {
            bool idle = true;
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    while (!quit && next == null)
                    {
                        long now = clock.ElapsedMilliseconds;
                        if (queue.Count > 0)
                            next = queue.Dequeue();
                        else if (timers.Count > 0 && timers[0].Key <= now)
                        {
                            next = timers[0].Value;
                            timers.RemoveAt(0);
                        }
                        else if (!idle)
                            break;
                        else
                            Monitor.Wait(gate, timers.Count > 0 ? (int)Math.Min(timers[0].Key - now, int.MaxValue) : Timeout.Infinite);
                    }
                    if (quit)
                        return;
                }
                idle = next == null;
                if (next != null)
                    next();
                else
                    Idle?.Invoke();
            }
        }
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;

        public LooperSynchronizationContext(Looper looper)
        {
            this.looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            looper.Post(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    public class Bundle
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public int GetInt(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public void PutInt(string key, int value)
        {
            values[key] = value;
        }
    }
}

namespace Android.Content
{
    public abstract class Context
    {
        public const string NotificationService = "notification";

        /// <summary>The services started in this app process, one instance per type.</summary>
        internal static readonly Dictionary<Type, Android.App.Service> services = new Dictionary<Type, Android.App.Service>();

        public object GetSystemService(string name)
        {
            return name == NotificationService ? Android.App.NotificationManager.Device : null;
        }

        /// <summary>
        /// Creates the service the intent names once (OnCreate), then hands it the intent
        /// (OnStartCommand), on the main loop after the caller returns, as Android does.
        /// </summary>
        public void StartService(Intent service)
        {
            Looper.MainLooper.Post(() =>
            {
                Android.App.Service running;
                if (!services.TryGetValue(service.Component, out running))
                {
                    running = (Android.App.Service)Activator.CreateInstance(service.Component);
                    services[service.Component] = running;
                    running.OnCreate();
                }
                running.OnStartCommand(service, 0, ++running.startId);
            });
        }
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>The activity or service class the intent starts.</summary>
        internal Type Component { get; }

        public Bundle Extras { get; private set; }

        public Bundle GetBundleExtra(string name)
        {
            object value = null;
            Extras?.values.TryGetValue(name, out value);
            return value as Bundle;
        }

        public Intent PutExtra(string name, Bundle value)
        {
            if (Extras == null)
                Extras = new Bundle();
            Extras.values[name] = value;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }
    }

    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1
    }

    public abstract class Service : Context
    {
        internal int startId;

        public virtual void OnCreate()
        {
        }

        /// <summary>Android keeps a started service running until it stops itself (Sticky).</summary>
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }
    }

    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000
    }

    /// <summary>An intent handed to the system to start later, e.g. when a notification is tapped.</summary>
    public sealed class PendingIntent
    {
        internal Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent { Intent = intent };
        }
    }

    public class Notification
    {
        public PendingIntent ContentIntent;

        internal string ContentText;

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentText(string text)
            {
                notification.ContentText = text;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    /// <summary>The device's notification shade: it keeps what is posted until it is cancelled.</summary>
    public sealed class NotificationManager
    {
        internal static readonly NotificationManager Device = new NotificationManager();

        readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification>();

        internal IReadOnlyList<Notification> Posted
        {
            get { lock (posted) return posted.Values.ToList(); }
        }

        /// <summary>Shows the notification on the console, and posts it in the place of the one with that id.</summary>
        public void Notify(int id, Notification notification)
        {
            Console.Out.WriteLine("notification: " + notification.ContentText);
            lock (posted)
                posted[id] = notification;
        }

        public void CancelAll()
        {
            lock (posted)
                posted.Clear();
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Names the app's generated Resource class, whose UpdateIdValues gives library resources the app's ids.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        static bool updated;

        /// <summary>Runs the app's Resource.UpdateIdValues once per process, as the runtime does at start.</summary>
        public static void UpdateIdValues()
        {
            if (updated)
                return;
            updated = true;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var designer = assembly.GetCustomAttribute<ResourceDesignerAttribute>();
                if (designer != null && designer.IsApplication)
                    assembly.GetType(designer.FullName)?.GetMethod("UpdateIdValues")?.Invoke(null, null);
            }
        }
    }
}

namespace Android.Views
{
    /// <summary>A native view; the headless device draws none, the console shows the Forms pages instead.</summary>
    public class View
    {
    }
}

namespace Android.Widget
{
    /// <summary>The native view that holds an activity's content.</summary>
    public class FrameLayout : Android.Views.View
    {
    }
}
