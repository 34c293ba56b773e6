using System.IO;
using System.Threading.Tasks;
using SmartTracker.Helpers.FileHelpers;

namespace SmartTracker.Droid.Services.Platform
{
    /// <summary>
    /// Writes the photo to be sent to the target file. There is no image decoder here,
    /// so the photo is copied at its own size.
    /// </summary>
    public class ImageResizer : IImageResizer
    {
        public Task<string> Resize(string sourcePath, string targetPath)
        {
            File.Copy(sourcePath, targetPath, true);
            return Task.FromResult(targetPath);
        }
    }
}
