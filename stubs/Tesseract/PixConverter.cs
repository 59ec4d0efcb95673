// Stand-in replacement for the Tesseract .NET wrapper's PixConverter (namespace Tesseract),
// written from this program's callers (FaceDetector Orientator, ImageProcessing
// OrientationDetector); only the member they use.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Tesseract
{
    public static class PixConverter
    {
        /// <summary>
        /// Copies a bitmap of any pixel format into a new 32-bit RGB Pix (the alpha channel is
        /// dropped). The bitmap is left unchanged.
        /// </summary>
        public static Pix ToPix(Bitmap img)
        {
            if (img == null) throw new ArgumentNullException(nameof(img));
            int w = img.Width, h = img.Height;

            Bitmap source = img;
            Bitmap copy = null;
            try
            {
                if (img.PixelFormat != PixelFormat.Format32bppArgb
                    && img.PixelFormat != PixelFormat.Format32bppRgb
                    && img.PixelFormat != PixelFormat.Format24bppRgb)
                {
                    // Indexed, grey and 16-bit formats are drawn onto a 32-bit copy first, so that
                    // the pixels are read in one known layout.
                    copy = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                    using (var g = Graphics.FromImage(copy))
                    {
                        g.Clear(Color.White);
                        g.DrawImage(img, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
                    }
                    source = copy;
                }

                var rgb = new byte[w * h * 3];
                BitmapData bd = source.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    int stride = Math.Abs(bd.Stride);
                    var row = new byte[stride];
                    for (int y = 0; y < h; y++)
                    {
                        Marshal.Copy(IntPtr.Add(bd.Scan0, y * bd.Stride), row, 0, stride);
                        int o = y * w * 3;
                        for (int x = 0; x < w; x++)
                        {
                            // Memory order of 32bppArgb is B, G, R, A.
                            rgb[o++] = row[4 * x + 2];
                            rgb[o++] = row[4 * x + 1];
                            rgb[o++] = row[4 * x];
                        }
                    }
                }
                finally
                {
                    source.UnlockBits(bd);
                }
                return new Pix(w, h, 32, rgb);
            }
            finally
            {
                copy?.Dispose();
            }
        }
    }
}
