using System;
using GalnoNor.Services;
using SkiaSharp;

[assembly: Xamarin.Forms.Dependency(typeof(GalnoNor.Droid.View.ImageResizer))]
namespace GalnoNor.Droid.View
{
    /// <summary>
    /// Shrinks and turns photos before they are uploaded; the result is always JPEG.
    /// </summary>
    public class ImageResizer : IImageResizer
    {
        private const int JpegQuality = 90;

        /// <summary>
        /// Shrinks the image to fit within width x height, keeping its aspect; a smaller image
        /// keeps its size.
        /// </summary>
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            using (var original = SKBitmap.Decode(imageData))
            {
                float scale = Math.Min(1f, Math.Min(width / original.Width, height / original.Height));
                var size = new SKImageInfo(Math.Max(1, (int)Math.Round(original.Width * scale)), Math.Max(1, (int)Math.Round(original.Height * scale)));
                using (var resized = original.Resize(size, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear)))
                    return encode(resized);
            }
        }

        /// <summary>
        /// Turns the image 90 degrees clockwise.
        /// </summary>
        public byte[] RotateImage(byte[] imageData)
        {
            using (var original = SKBitmap.Decode(imageData))
            using (var rotated = new SKBitmap(original.Height, original.Width))
            {
                using (var canvas = new SKCanvas(rotated))
                {
                    canvas.Translate(original.Height, 0);
                    canvas.RotateDegrees(90);
                    canvas.DrawBitmap(original, 0, 0);
                }
                return encode(rotated);
            }
        }

        private static byte[] encode(SKBitmap bitmap)
        {
            using (var image = SKImage.FromBitmap(bitmap))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, JpegQuality))
                return data.ToArray();
        }
    }
}
