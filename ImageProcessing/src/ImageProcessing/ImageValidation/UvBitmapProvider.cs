/*
 * Decodes a stream into a bitmap. When its pixel format differs from the requested one, it redraws
 * the image into a new bitmap of that format and disposes the decoded one; the caller owns the
 * result.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ImageProcessing.ImageValidation
{
    class UvBitmapProvider
    {
        public static Bitmap GetBitmap(Stream s, PixelFormat format)
        {
            var decoded = new Bitmap(s);
            if (decoded.PixelFormat == format)
                return decoded;
            var converted = new Bitmap(decoded.Width, decoded.Height, format);
            using (Graphics g = Graphics.FromImage(converted))
                g.DrawImage(decoded, new Rectangle(0, 0, converted.Width, converted.Height));
            decoded.Dispose();
            return converted;
        }
    }
}
