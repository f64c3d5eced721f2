using System;
using Xamarin.Forms;

namespace GalnoNor.NewControls
{
    /// <summary>
    /// Calls callback on the main thread every interval while it returns true, until Stop.
    /// </summary>
    public class Timer
    {
        private readonly TimeSpan interval;
        private readonly Func<bool> callback;
        private object run;

        public Timer(int seconds, Func<bool> callback)
        {
            this.interval = TimeSpan.FromSeconds(seconds);
            this.callback = callback;
        }

        public void Start()
        {
            object current = run = new object();
            Device.StartTimer(interval, () => run == current && callback());
        }

        public void Stop()
        {
            run = null;
        }
    }
}
