/*
 * Enumerates the app's MP3 sounds; SendMessageSound is its only member.
 */
namespace GalnoNor.NewControls
{
    public enum Mp3Sounds
    {
        SendMessageSound
    }
}
