using System;
using GalnoNor.Services;

[assembly: Xamarin.Forms.Dependency(typeof(GalnoNor.Droid.View.SoundPlayer))]
namespace GalnoNor.Droid.View
{
    /// <summary>
    /// Plays the app's sounds; this device has no speaker, so it names the sound on the console.
    /// </summary>
    public class SoundPlayer : ISoundPlayer
    {
        public void Play(string fileName)
        {
            Console.WriteLine("sound: " + fileName);
        }
    }
}
