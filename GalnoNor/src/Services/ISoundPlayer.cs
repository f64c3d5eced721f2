namespace GalnoNor.Services
{
    /// <summary>
    /// Plays a sound file of the app (e.g. "SendMessageSound.mp3"); each platform head registers
    /// an implementation in DependencyService.
    /// </summary>
    public interface ISoundPlayer
    {
        void Play(string fileName);
    }
}
