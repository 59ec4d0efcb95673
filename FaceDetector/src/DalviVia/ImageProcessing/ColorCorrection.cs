using System;
using System.Drawing;

namespace DalviVia.ImageProcessing
{
    /// <summary>
    /// Tone and colour corrections; each call returns a new bitmap and leaves the source as it is.
    /// </summary>
    public static class ColorCorrection
    {
        /// <summary>
        /// Stretches every channel away from mid-grey by ((100 + level) / 100)²: level 0 keeps the
        /// image, 40 doubles the distance from 128 (before clipping).
        /// </summary>
        public static Bitmap Contrast(this Bitmap sourceBitmap, int level)
        {
            double factor = Math.Pow((100.0 + level) / 100.0, 2);
            var table = new byte[256];
            for (var v = 0; v < 256; v++)
            {
                table[v] = PixelBuffer.Clamp(((v / 255.0 - 0.5) * factor + 0.5) * 255.0);
            }
            return PixelBuffer.Map(sourceBitmap, table);
        }

        /// <summary>
        /// Maps every channel v to 255 · (v / 255)^(1 / gamma): below 1 it darkens, above 1 it
        /// brightens the mid-tones.
        /// </summary>
        public static Bitmap Gamma(this Bitmap sourceBitmap, float gamma)
        {
            var table = new byte[256];
            for (var v = 0; v < 256; v++)
            {
                table[v] = PixelBuffer.Clamp(255.0 * Math.Pow(v / 255.0, 1.0 / gamma));
            }
            return PixelBuffer.Map(sourceBitmap, table);
        }

        /// <summary>
        /// Multiplies the blue, green and red channels by their factors (in the B, G, R order of
        /// the pixel bytes, as Inverter.Solarise takes its thresholds), clipping at 255.
        /// </summary>
        public static Bitmap ColorMultiplier(this Bitmap sourceBitmap, float blue, float green, float red)
        {
            byte[] bytes = PixelBuffer.Read(sourceBitmap);
            for (var i = 0; i + 3 < bytes.Length; i += 4)
            {
                bytes[i] = PixelBuffer.Clamp(bytes[i] * blue);
                bytes[i + 1] = PixelBuffer.Clamp(bytes[i + 1] * green);
                bytes[i + 2] = PixelBuffer.Clamp(bytes[i + 2] * red);
            }
            return PixelBuffer.Write(bytes, sourceBitmap.Width, sourceBitmap.Height);
        }
    }
}
