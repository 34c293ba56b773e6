using System.IO;

namespace SmartTracker.Helpers.FileHelpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Deletes the file if it exists; a null or blank path does nothing.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
