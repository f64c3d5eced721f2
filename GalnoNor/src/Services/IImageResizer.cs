namespace GalnoNor.Services
{
    /// <summary>
    /// Resizes and rotates JPEG/PNG bytes; each platform head registers an implementation in
    /// DependencyService.
    /// </summary>
    public interface IImageResizer
    {
        byte[] ResizeImage(byte[] imageData, float width, float height);

        byte[] RotateImage(byte[] imageData);
    }
}
