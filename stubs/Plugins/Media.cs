// Stand-in for Plugin.Media: the photo gallery is the device's pictures folder <LocalStorage>/Pictures; picking hands back its newest picture.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> PickPhotoAsync();
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new GalleryMedia();
    }

    class GalleryMedia : IMedia
    {
        static string PicturesPath => Path.Combine(PCLStorage.FileSystem.Current.LocalStorage.Path, "Pictures");

        // The device has a gallery when its pictures folder exists.
        public bool IsPickPhotoSupported => Directory.Exists(PicturesPath);

        /// <summary>
        /// Null when the gallery holds no picture, as when the user cancels.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync()
        {
            var dir = new DirectoryInfo(PicturesPath);
            var newest = dir.Exists ? dir.GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
            return Task.FromResult(newest == null ? null : new MediaFile(newest.FullName));
        }
    }
}
