/*
 * Encodes an Android Bitmap as PNG into a byte array through a MemoryStream. PNG is lossless, so
 * the quality argument of 0 is ignored.
 */
using Android.Graphics;
using System.IO;

namespace SmartTracker.Droid.Extensions
{
    public static class ByteExtensions
    {
        public static byte[] BitmapToBytes(this Bitmap bitmap)
        {
            byte[] bitmapData;

            using (var memStream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 0, memStream);
                bitmapData = memStream.ToArray();
            }

            return bitmapData;
        }
    }
}
