using System;
using System.Drawing;

namespace DalviVia.ImageProcessing
{
    /// <summary>
    /// Smoothing filters; each call returns a new bitmap and leaves the source as it is. A window of
    /// size n covers the pixels from n / 2 before to (n - 1) / 2 after the centre (for an even n one
    /// more before), clipped at the edges.
    /// </summary>
    public static class Filters
    {
        /// <summary>
        /// Mean of each channel over a size × size window, from per-channel sums over rectangles
        /// (an integral image), so the cost does not grow with the size.
        /// </summary>
        public static Bitmap FastMean(this Bitmap sourceBitmap, int size)
        {
            int width = sourceBitmap.Width, height = sourceBitmap.Height;
            byte[] bytes = PixelBuffer.Read(sourceBitmap);
            var result = (byte[])bytes.Clone();
            var sums = new long[(width + 1) * (height + 1)];
            for (var c = 0; c < 3; c++)
            {
                for (var y = 0; y < height; y++)
                {
                    long row = 0;
                    for (var x = 0; x < width; x++)
                    {
                        row += bytes[(y * width + x) * 4 + c];
                        sums[(y + 1) * (width + 1) + x + 1] = sums[y * (width + 1) + x + 1] + row;
                    }
                }
                for (var y = 0; y < height; y++)
                {
                    int top = Math.Max(y - size / 2, 0), bottom = Math.Min(y + (size - 1) / 2, height - 1) + 1;
                    for (var x = 0; x < width; x++)
                    {
                        int left = Math.Max(x - size / 2, 0), right = Math.Min(x + (size - 1) / 2, width - 1) + 1;
                        long total = sums[bottom * (width + 1) + right] - sums[top * (width + 1) + right]
                            - sums[bottom * (width + 1) + left] + sums[top * (width + 1) + left];
                        result[(y * width + x) * 4 + c] = PixelBuffer.Clamp((double)total / ((bottom - top) * (right - left)));
                    }
                }
            }
            return PixelBuffer.Write(result, width, height);
        }

        /// <summary>
        /// Median of each channel over a matrixSize × matrixSize window, plus bias. With grayscale
        /// the image is first made grey (channel mean), so one median serves all three channels.
        /// </summary>
        public static Bitmap MedianFilter(this Bitmap sourceBitmap, int matrixSize, int bias, bool grayscale)
        {
            int width = sourceBitmap.Width, height = sourceBitmap.Height;
            byte[] bytes = PixelBuffer.Read(sourceBitmap);
            if (grayscale)
            {
                for (var i = 0; i + 3 < bytes.Length; i += 4)
                {
                    bytes[i] = bytes[i + 1] = bytes[i + 2] = (byte)((bytes[i] + bytes[i + 1] + bytes[i + 2]) / 3);
                }
            }

            var result = (byte[])bytes.Clone();
            var window = new byte[matrixSize * matrixSize];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    for (var c = 0; c < (grayscale ? 1 : 3); c++)
                    {
                        var count = 0;
                        for (int wy = Math.Max(y - matrixSize / 2, 0); wy <= Math.Min(y + (matrixSize - 1) / 2, height - 1); wy++)
                        {
                            for (int wx = Math.Max(x - matrixSize / 2, 0); wx <= Math.Min(x + (matrixSize - 1) / 2, width - 1); wx++)
                            {
                                window[count++] = bytes[(wy * width + wx) * 4 + c];
                            }
                        }
                        Array.Sort(window, 0, count);
                        byte median = PixelBuffer.Clamp(window[count / 2] + bias);
                        int i = (y * width + x) * 4;
                        if (grayscale)
                        {
                            result[i] = result[i + 1] = result[i + 2] = median;
                        }
                        else
                        {
                            result[i + c] = median;
                        }
                    }
                }
            }
            return PixelBuffer.Write(result, width, height);
        }
    }
}
