// Stands in for Plugin.Media (the device's part): the camera and the gallery hand back a copy of the photo file named by the host in SMARTTRACKER_PHOTO.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(CopyHostPhoto(options?.Name));

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(CopyHostPhoto(null));

        /// <summary>
        /// No photo named by the host (or none there) is a cancelled capture: null, as the plug-in gives.
        /// </summary>
        static MediaFile CopyHostPhoto(string name)
        {
            var source = Environment.GetEnvironmentVariable("SMARTTRACKER_PHOTO");
            if (string.IsNullOrEmpty(source) || !File.Exists(source))
                return null;

            var folder = Path.Combine(Path.GetTempPath(), "SmartTrackerMedia");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, string.IsNullOrEmpty(name) ? $"IMG_{DateTime.Now:yyyyMMdd_HHmmssfff}{Path.GetExtension(source)}" : name);
            File.Copy(source, path, true);
            return new MediaFile(path, null);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    public enum CameraDevice { Rear }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public string Name { get; set; }
        public bool AllowCropping { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class PickMediaOptions
    {
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path, Func<Stream> streamGetter) => Path = path;

        public string Path { get; }

        public void Dispose()
        {
        }
    }
}
