// Stand-in replacement for the Tesseract .NET wrapper's Pix image (namespace Tesseract), written
// from this program's callers (FaceDetector Orientator, ImageProcessing
// OrientationDetector); only the members they use. The pixel work is done here in managed code.
using System;
using System.IO;
using System.Text;

namespace Tesseract
{
    /// <summary>
    /// An image held in memory at one of three depths: 32 (RGB, three bytes a pixel), 8 (grey, one
    /// byte a pixel) or 1 (binary, one byte a pixel, 1 = black foreground).
    /// </summary>
    public sealed class Pix : IDisposable
    {
        // Luminance weights of ITU-R BT.601.
        private const double RedWeight = 0.299;
        private const double GreenWeight = 0.587;
        private const double BlueWeight = 0.114;

        // The dynamic range of the standard deviation of 8-bit grey values in Sauvola's formula.
        private const double SauvolaRange = 128.0;

        private byte[] data;

        internal Pix(int width, int height, int depth, byte[] data)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("An image needs a positive width and height.");
            int bytesPerPixel = depth == 32 ? 3 : 1;
            if (data == null || data.Length != width * height * bytesPerPixel)
                throw new ArgumentException("The pixel data does not match the image size.");
            Width = width;
            Height = height;
            Depth = depth;
            this.data = data;
        }

        internal int Width { get; }
        internal int Height { get; }
        internal int Depth { get; }

        internal byte[] Data
        {
            get
            {
                if (data == null) throw new ObjectDisposedException(nameof(Pix));
                return data;
            }
        }

        /// <summary>
        /// Converts a 32-bit RGB image to an 8-bit grey one by the luminance weights
        /// 0.299 R + 0.587 G + 0.114 B.
        /// </summary>
        public Pix ConvertRGBToGray()
        {
            byte[] src = Data;
            if (Depth != 32)
                throw new InvalidOperationException("ConvertRGBToGray needs a 32-bit RGB image; this one has " + Depth + " bits a pixel.");
            int count = Width * Height;
            var gray = new byte[count];
            for (int i = 0, j = 0; i < count; i++, j += 3)
            {
                double v = RedWeight * src[j] + GreenWeight * src[j + 1] + BlueWeight * src[j + 2];
                int g = (int)(v + 0.5);
                gray[i] = (byte)(g > 255 ? 255 : g);
            }
            return new Pix(Width, Height, 8, gray);
        }

        /// <summary>
        /// Sauvola binarisation of an 8-bit grey image. For every pixel the mean m and standard
        /// deviation s of the grey values in the (2·whsize+1)² window around it give the threshold
        /// T = m·(1 + factor·(s/128 − 1)); a pixel darker than T becomes black (foreground).
        /// With addBorder the image is first given a mirrored border of whsize pixels, so that the
        /// window is whole at the edges; without it the window is cut at the image edges. The result
        /// has the size of the input and a depth of 1.
        /// </summary>
        /// <param name="whsize">Half the window width, at least 2.</param>
        /// <param name="factor">Sauvola's k, not negative (typically 0.1 to 0.5).</param>
        /// <param name="addBorder">Whether to mirror a border around the image.</param>
        public Pix BinarizeSauvola(int whsize, float factor, bool addBorder)
        {
            byte[] src = Data;
            if (Depth != 8)
                throw new InvalidOperationException("BinarizeSauvola needs an 8-bit grey image; this one has " + Depth + " bits a pixel.");
            if (whsize < 2)
                throw new ArgumentOutOfRangeException(nameof(whsize), whsize, "The half window size must be at least 2.");
            if (factor < 0 || float.IsNaN(factor) || float.IsInfinity(factor))
                throw new ArgumentOutOfRangeException(nameof(factor), factor, "The factor must be a finite number not below 0.");

            int w = Width, h = Height;
            int b = addBorder ? whsize : 0;
            int pw = w + 2 * b, ph = h + 2 * b;

            // Column of the source image for each column of the bordered image.
            var srcX = new int[pw];
            for (int x = 0; x < pw; x++) srcX[x] = Mirror(x - b, w);

            // Sums of the values and of their squares, per bordered column, over the window rows
            // [rowFrom, rowTo] of the bordered image; then running sums across the columns.
            var colSum = new long[pw];
            var colSq = new long[pw];
            var prefSum = new long[pw + 1];
            var prefSq = new long[pw + 1];
            int rowFrom = 0, rowTo = -1;

            var dst = new byte[w * h];
            for (int y = 0; y < h; y++)
            {
                // Window rows in bordered coordinates, cut to the bordered image.
                int y0 = Math.Max(y + b - whsize, 0);
                int y1 = Math.Min(y + b + whsize, ph - 1);
                while (rowTo < y1) AddRow(src, srcX, Mirror(++rowTo - b, h), w, colSum, colSq, 1);
                while (rowFrom < y0) AddRow(src, srcX, Mirror(rowFrom++ - b, h), w, colSum, colSq, -1);
                for (int x = 0; x < pw; x++)
                {
                    prefSum[x + 1] = prefSum[x] + colSum[x];
                    prefSq[x + 1] = prefSq[x] + colSq[x];
                }

                int rows = y1 - y0 + 1;
                int off = y * w;
                for (int x = 0; x < w; x++)
                {
                    int x0 = Math.Max(x + b - whsize, 0);
                    int x1 = Math.Min(x + b + whsize, pw - 1);
                    long n = (long)rows * (x1 - x0 + 1);
                    double mean = (double)(prefSum[x1 + 1] - prefSum[x0]) / n;
                    double variance = (double)(prefSq[x1 + 1] - prefSq[x0]) / n - mean * mean;
                    double sd = variance > 0 ? Math.Sqrt(variance) : 0;
                    double threshold = mean * (1 + factor * (sd / SauvolaRange - 1));
                    dst[off + x] = src[off + x] < threshold ? (byte)1 : (byte)0;
                }
            }
            return new Pix(w, h, 1, dst);
        }

        /// <summary>Adds (sign 1) or removes (sign -1) one source row to the column sums.</summary>
        private static void AddRow(byte[] src, int[] srcX, int srcY, int w, long[] colSum, long[] colSq, int sign)
        {
            int off = srcY * w;
            for (int x = 0; x < srcX.Length; x++)
            {
                int v = src[off + srcX[x]];
                colSum[x] += sign * v;
                colSq[x] += sign * v * v;
            }
        }

        /// <summary>Reflects an index that lies outside 0..n-1 back into it (edge pixel repeated).</summary>
        private static int Mirror(int i, int n)
        {
            if (i >= 0 && i < n) return i;
            int period = 2 * n;
            i %= period;
            if (i < 0) i += period;
            return i < n ? i : period - 1 - i;
        }

        /// <summary>
        /// Writes the image as a binary PNM file (P4 for depth 1, P5 for 8, P6 for 32), which the
        /// tesseract command reads.
        /// </summary>
        internal void WritePnm(string path)
        {
            byte[] src = Data;
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                string magic = Depth == 1 ? "P4" : Depth == 8 ? "P5" : "P6";
                string header = magic + "\n" + Width + " " + Height + "\n" + (Depth == 1 ? "" : "255\n");
                byte[] head = Encoding.ASCII.GetBytes(header);
                fs.Write(head, 0, head.Length);
                if (Depth == 1)
                {
                    int rowBytes = (Width + 7) / 8;
                    var row = new byte[rowBytes];
                    for (int y = 0; y < Height; y++)
                    {
                        Array.Clear(row, 0, rowBytes);
                        int off = y * Width;
                        for (int x = 0; x < Width; x++)
                            if (src[off + x] != 0) row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        fs.Write(row, 0, rowBytes);
                    }
                }
                else
                {
                    fs.Write(src, 0, src.Length);
                }
            }
        }

        public void Dispose()
        {
            data = null;
        }
    }
}
