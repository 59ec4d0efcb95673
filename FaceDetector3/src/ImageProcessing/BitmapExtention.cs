/*
 * Encodes a bitmap as JPEG bytes and disposes the bitmap after saving, so callers must not use it
 * afterwards.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace FaceDetector.ImageProcessing
{
    static class BitmapExtention
    {
        public static byte[] ToArray(this Bitmap bmp)
        {
            using (var bitmapMemoryStream = new MemoryStream())
            {
                bmp.Save(bitmapMemoryStream, ImageFormat.Jpeg);
                byte[] bmpBytes = bitmapMemoryStream.ToArray();
                bmp.Dispose();
                return bmpBytes;
            }
        }
    }
}
