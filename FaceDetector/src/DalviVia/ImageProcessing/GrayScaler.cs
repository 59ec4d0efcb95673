using System;
using System.Drawing;

namespace DalviVia.ImageProcessing
{
    /// <summary>
    /// Grey versions of a colour image; each call returns a new bitmap and leaves the source as
    /// it is.
    /// </summary>
    public static class GrayScaler
    {
        /// <summary>
        /// Intensity is the mean of R, G and B; Value their maximum; Luster the middle of maximum
        /// and minimum (HSL lightness); Luma weighs them by Rec. 601 (0.299, 0.587, 0.114) and
        /// Luminance by Rec. 709 (0.2126, 0.7152, 0.0722).
        /// </summary>
        public static Bitmap GrayScale(this Bitmap sourceBitmap, eGrayScale mode)
        {
            byte[] bytes = PixelBuffer.Read(sourceBitmap);
            for (var i = 0; i + 3 < bytes.Length; i += 4)
            {
                int b = bytes[i], g = bytes[i + 1], r = bytes[i + 2];
                double gray;
                switch (mode)
                {
                    case eGrayScale.Intensity:
                        gray = (r + g + b) / 3.0;
                        break;
                    case eGrayScale.Value:
                        gray = Math.Max(r, Math.Max(g, b));
                        break;
                    case eGrayScale.Luster:
                        gray = (Math.Max(r, Math.Max(g, b)) + Math.Min(r, Math.Min(g, b))) / 2.0;
                        break;
                    case eGrayScale.Luma:
                        gray = 0.299 * r + 0.587 * g + 0.114 * b;
                        break;
                    default:
                        gray = 0.2126 * r + 0.7152 * g + 0.0722 * b;
                        break;
                }
                bytes[i] = bytes[i + 1] = bytes[i + 2] = PixelBuffer.Clamp(gray);
            }
            return PixelBuffer.Write(bytes, sourceBitmap.Width, sourceBitmap.Height);
        }
    }
}
