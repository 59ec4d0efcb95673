using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DalviVia.ImageProcessing
{
    /// <summary>
    /// Copies a bitmap's pixels out as 32bpp ARGB bytes (B, G, R, A per pixel, rows of width * 4
    /// bytes) and builds a new bitmap from such bytes, for the filters of this namespace.
    /// </summary>
    internal static class PixelBuffer
    {
        internal static byte[] Read(Bitmap source)
        {
            BitmapData data = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var bytes = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
            source.UnlockBits(data);
            return bytes;
        }

        internal static Bitmap Write(byte[] bytes, int width, int height)
        {
            var result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
            result.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// New bitmap with every colour byte passed through the table; alpha is kept.
        /// </summary>
        internal static Bitmap Map(Bitmap source, byte[] table)
        {
            byte[] bytes = Read(source);
            for (var i = 0; i + 3 < bytes.Length; i += 4)
            {
                bytes[i] = table[bytes[i]];
                bytes[i + 1] = table[bytes[i + 1]];
                bytes[i + 2] = table[bytes[i + 2]];
            }
            return Write(bytes, source.Width, source.Height);
        }

        internal static byte Clamp(double value)
        {
            return value <= 0 ? (byte)0 : value >= 255 ? (byte)255 : (byte)(value + 0.5);
        }
    }
}
