using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ImageProcessing.ImageValidation
{
    class UvBitmapProvider
    {
        /// <summary>
        /// Returns the decoded bitmap itself when its format already matches. In that case it is
        /// still bound to s. Otherwise it returns an independent redrawn copy and disposes the
        /// original.
        /// </summary>
        public static Bitmap GetBitmap(Stream s, PixelFormat format)
        {
            var b1 = new Bitmap(s);
            if (b1.PixelFormat == format)
                return b1;
            var b2 = new Bitmap(b1.Width, b1.Height, format);
            using (Graphics g = Graphics.FromImage(b2))
                g.DrawImage(b1, new Rectangle(0, 0, b2.Width, b2.Height));
            b1.Dispose();
            return b2;
        }
    }
}
