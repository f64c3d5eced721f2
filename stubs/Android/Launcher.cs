// Stand-in for the Android device's launcher and its instrumentation: starts an activity on the main loop, touches the screen, moves the app to the background and back.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    public sealed class Launcher : IDisposable
    {
        readonly Looper looper;
        Thread thread;
        volatile bool running = true;
        bool started, resumed;

        /// <summary>Makes the calling thread the app's main thread; the activity starts once Loop runs.</summary>
        public Launcher(Type activityType, Intent intent = null)
        {
            ResourceIdManager.UpdateIdValues();
            looper = Looper.Prepare();
            Context.services.Clear();
            looper.Post(() => launch(activityType, intent));
        }

        /// <summary>Starts the activity (OnCreate, OnStart, OnResume) with its main loop on a new thread.</summary>
        public static Launcher Start(Type activityType, Intent intent = null)
        {
            Launcher launcher = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                launcher = new Launcher(activityType, intent);
                ready.Set();
                launcher.Loop();
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            ready.Wait();
            launcher.thread = thread;
            return launcher;
        }

        /// <summary>What ended the main loop when the app crashed.</summary>
        public Exception Crash { get; private set; }

        public Activity Activity { get; private set; }

        /// <summary>The text the screen shows now.</summary>
        public string Screen => (Activity as FormsAppCompatActivity)?.Screen?.Text ?? "";

        /// <summary>The notifications posted and not cancelled.</summary>
        public static IReadOnlyList<Notification> Notifications => NotificationManager.Device.Posted;

        /// <summary>Runs the main loop on this thread until the app quits or crashes.</summary>
        public void Loop()
        {
            try
            {
                looper.Loop();
            }
            catch (Exception x)
            {
                Crash = x;
                Console.Error.WriteLine("The app has stopped: " + x);
            }
            finally
            {
                running = false;
            }
        }

        /// <summary>Runs the action on the main loop and waits for it; its exception is thrown here.</summary>
        public void Run(Action action)
        {
            if (looper.IsCurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            var done = new ManualResetEventSlim();
            looper.Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception x)
                {
                    error = x;
                }
                done.Set();
            });
            while (!done.Wait(50))
            {
                if (!running)
                    throw new InvalidOperationException("The app is not running.", Crash);
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public bool Tap(string text)
        {
            bool found = false;
            Run(() => found = screen().Tap(text));
            return found;
        }

        public bool Type(string name, string text)
        {
            bool found = false;
            Run(() => found = screen().Type(name, text));
            return found;
        }

        public bool Refresh()
        {
            bool found = false;
            Run(() => found = screen().Refresh());
            return found;
        }

        public void Back()
        {
            Run(() => screen().Back());
        }

        /// <summary>Lets the app run until the screen satisfies the condition; returns that screen.</summary>
        public string WaitFor(Func<string, bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                var text = Screen;
                if (condition(text))
                    return text;
                if (!running)
                    throw new InvalidOperationException("The app is not running. Screen:\n" + text, Crash);
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The screen did not show what was awaited. Screen:\n" + text);
                Thread.Sleep(20);
            }
        }

        /// <summary>The home key or another app in front: OnPause, OnStop.</summary>
        public void Background()
        {
            Run(leave);
        }

        /// <summary>Back to the app: OnStart, OnResume.</summary>
        public void Foreground()
        {
            Run(() =>
            {
                if (!started)
                    Activity.OnStart();
                if (!resumed)
                    Activity.OnResume();
                started = resumed = true;
            });
        }

        /// <summary>A tap on a posted notification: its intent starts a new activity in place of the running one.</summary>
        public void Open(Notification notification)
        {
            Open(notification.ContentIntent.Intent);
        }

        public void Open(Intent intent)
        {
            Run(() =>
            {
                var old = Activity;
                bool oldStarted = started;
                if (resumed)
                    old.OnPause();
                launch(intent.Component, intent);
                if (oldStarted)
                    old.OnStop();
                old.OnDestroy();
            });
        }

        /// <summary>Stops the app: its activity is left and destroyed, and the main loop ends.</summary>
        public void Dispose()
        {
            try
            {
                if (running)
                    Run(() =>
                    {
                        leave();
                        Activity?.OnDestroy();
                    });
            }
            finally
            {
                looper.Quit();
            }
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }

        void launch(Type activityType, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent ?? new Intent(activity, activityType);
            Activity = activity;
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
            started = resumed = true;
        }

        void leave()
        {
            if (resumed)
                Activity.OnPause();
            if (started)
                Activity.OnStop();
            started = resumed = false;
        }

        Screen screen()
        {
            var screen = (Activity as FormsAppCompatActivity)?.Screen;
            if (screen == null)
                throw new InvalidOperationException("The activity shows no Forms application.");
            return screen;
        }
    }
}
