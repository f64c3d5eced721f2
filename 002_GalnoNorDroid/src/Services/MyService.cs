using Android.App;

namespace GalnoNor.Droid.Services
{
    /// <summary>
    /// The app's background service, started by MainActivity on every start.
    /// </summary>
    public class MyService : Service
    {
    }
}
