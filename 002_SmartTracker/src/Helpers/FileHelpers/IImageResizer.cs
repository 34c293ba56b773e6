using System.Threading.Tasks;

namespace SmartTracker.Helpers.FileHelpers
{
    public interface IImageResizer
    {
        /// <summary>
        /// Writes a smaller copy of the image at sourcePath to targetPath and returns the path of
        /// the image to send.
        /// </summary>
        Task<string> Resize(string sourcePath, string targetPath);
    }
}
