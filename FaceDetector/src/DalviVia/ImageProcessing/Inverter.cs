/*
 * Provides three Bitmap extension methods that each build a recoloured copy of an image. Each one
 * locks the source as 32bpp ARGB, copies its pixels into a managed byte array and unlocks it. It
 * then rewrites the blue, green and red bytes of every 4-byte pixel, leaves alpha untouched, and
 * copies the array into a new bitmap of the same size. The source is only read, so the caller
 * keeps it and must dispose both it and the returned copy.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DalviVia.ImageProcessing
{
    public static class Inverter
    {
        public static Bitmap Invert(this Bitmap sourceBitmap)
        {
            // Requesting Format32bppArgb makes every pixel exactly four bytes in B, G, R, A order,
            // whatever the source's own format. The 4-byte steps of the loop below rely on that
            // layout.
            BitmapData data = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            var bytes = new byte[data.Stride * data.Height];

            Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);

            // Unlocking before the loop works because all further changes are made on the managed
            // copy.
            sourceBitmap.UnlockBits(data);

            // The i + 3 bound stops at the last complete pixel. Byte i + 3 (alpha) is never
            // written, so transparency carries over unchanged.
            for (var i = 0; i + 3 < bytes.Length; i += 4)
            {
                // Each colour byte becomes its complement: a blue of 200 becomes 55, and 0 becomes
                // 255.
                bytes[i] = (byte)(255 - bytes[i]);
                bytes[i + 1] = (byte)(255 - bytes[i + 1]);
                bytes[i + 2] = (byte)(255 - bytes[i + 2]);
            }

            // A new Bitmap of this size defaults to 32bpp ARGB, so its locked buffer has the same
            // layout and length as the array copied into it.
            var result = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);

            BitmapData resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            Marshal.Copy(bytes, 0, resultData.Scan0, bytes.Length);

            result.UnlockBits(resultData);

            return result;
        }

        public static Bitmap Invert2(this Bitmap sourceBitmap)
        {
            BitmapData data = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            var bytes = new byte[data.Stride * data.Height];

            Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);

            sourceBitmap.UnlockBits(data);

            for (var i = 0; i + 3 < bytes.Length; i += 4)
            {
                bytes[i] = (byte)(255 - bytes[i]);
                bytes[i + 1] = (byte)(255 - bytes[i + 1]);
                bytes[i + 2] = (byte)(255 - bytes[i + 2]);

                // The test runs on the already inverted values. A dark pixel of 80,80,80 inverts
                // to 175 each (sum 525) and passes, while 100,100,100 inverts to 155 each (sum
                // 465) and does not.
                if (bytes[i] + bytes[i + 1] + bytes[i + 2] > 500)
                {
                    // Math.Min caps the raised value at 255 so the byte cast cannot wrap: 230 + 50
                    // gives 255 rather than 24.
                    bytes[i] = (byte)(System.Math.Min(bytes[i] + 50, 255));
                    bytes[i + 1] = (byte)(System.Math.Min(bytes[i + 1] + 50, 255));
                    bytes[i + 2] = (byte)(System.Math.Min(255 - bytes[i + 2] + 50, 255));
                }
            }

            var result = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);

            BitmapData resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            Marshal.Copy(bytes, 0, resultData.Scan0, bytes.Length);

            result.UnlockBits(resultData);

            return result;
        }

        public static Bitmap Solarise(this Bitmap sourceBitmap, byte blueValue, byte greenValue, byte redValue)
        {
            BitmapData data = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            var bytes = new byte[data.Stride * data.Height];

            Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);

            sourceBitmap.UnlockBits(data);

            const byte MaxValue = 255;

            for (var i = 0; i + 3 < bytes.Length; i += 4)
                //Blue
            {
                // Each channel is compared with its own threshold. With blueValue 128, a blue of
                // 100 becomes 155 while a blue of 200 is kept. A threshold of 0 leaves that
                // channel untouched.
                if (bytes[i] < blueValue)
                {
                    bytes[i] = (byte)(MaxValue - bytes[i]);
                }

                //Green
                if (bytes[i + 1] < greenValue)
                {
                    bytes[i + 1] = (byte)(MaxValue - bytes[i + 1]);
                }

                //Red
                if (bytes[i + 2] < redValue)
                {
                    bytes[i + 2] = (byte)(MaxValue - bytes[i + 2]);
                }
            }

            var result = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);

            BitmapData resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            Marshal.Copy(bytes, 0, resultData.Scan0, bytes.Length);

            result.UnlockBits(resultData);

            return result;
        }
    }
}
