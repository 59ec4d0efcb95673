using System;
using System.Drawing;

namespace DalviVia.ImageProcessing
{
    /// <summary>
    /// Gaussian blur of one bitmap: the pixels are read once, and each Process call returns a new
    /// blurred bitmap.
    /// </summary>
    public class GaussBlur
    {
        private readonly byte[] source;
        private readonly int width;
        private readonly int height;

        public GaussBlur(Bitmap image)
        {
            this.source = PixelBuffer.Read(image);
            this.width = image.Width;
            this.height = image.Height;
        }

        /// <summary>
        /// Blurs with a (2 · radius + 1)-tap kernel of sigma radius / 2, row pass then column
        /// pass; pixels beyond the edges repeat the edge.
        /// </summary>
        public Bitmap Process(int radius)
        {
            double sigma = Math.Max(radius / 2.0, 0.5);
            var kernel = new double[2 * radius + 1];
            double sum = 0;
            for (var k = -radius; k <= radius; k++)
            {
                kernel[k + radius] = Math.Exp(-k * k / (2 * sigma * sigma));
                sum += kernel[k + radius];
            }
            for (var k = 0; k < kernel.Length; k++)
            {
                kernel[k] /= sum;
            }

            byte[] rows = this.Pass(this.source, kernel, 4, this.width);
            byte[] result = this.Pass(rows, kernel, this.width * 4, this.height);
            return PixelBuffer.Write(result, this.width, this.height);
        }

        /// <summary>
        /// One direction of the blur: step is the byte distance between neighbours along it and
        /// length the number of pixels along it.
        /// </summary>
        private byte[] Pass(byte[] input, double[] kernel, int step, int length)
        {
            int radius = kernel.Length / 2;
            var output = (byte[])input.Clone();
            for (var y = 0; y < this.height; y++)
            {
                for (var x = 0; x < this.width; x++)
                {
                    int i = (y * this.width + x) * 4;
                    int position = step == 4 ? x : y;
                    for (var c = 0; c < 3; c++)
                    {
                        double value = 0;
                        for (var k = -radius; k <= radius; k++)
                        {
                            int p = Math.Min(Math.Max(position + k, 0), length - 1);
                            value += kernel[k + radius] * input[i + (p - position) * step + c];
                        }
                        output[i + c] = PixelBuffer.Clamp(value);
                    }
                }
            }
            return output;
        }
    }
}
