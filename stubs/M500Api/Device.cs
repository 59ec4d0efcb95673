// Stands in for the E-Seek M500 scanner itself. The device is a folder named by the environment
// variable M500_DEVICE; a card put into it is scanned, and what the card's folder holds is what the
// scanner's sensors and decoders read.
//
//   $M500_DEVICE/
//     serial.txt          the unit's serial number, decimal (UpdatVer; 0 without the file)
//     firmware.txt        written by ProgFlash: the firmware flashed last
//     <card>/             a card put into the scanner, scanned once the folder holds a file "ready";
//                         deleting the folder takes the card out (card out). Cards already lying
//                         there when the device is opened are not scanned.
//       visible_front, visible_back, ir_front, ir_back, uv_front, uv_back (.png .jpg .jpeg .bmp)
//                         what the front (Rt) and back (Lt) sensors see under visible, infrared and
//                         ultraviolet light; each is fitted, kept in proportion, onto the sensor's
//                         white bed (visible and IR 2048 x 1286, UV 1024 x 643). A side without a
//                         file is scanned as the empty white bed.
//       barcode1d.txt, barcode2d.txt   the decoders' texts, handed over as the file's bytes
//                         (ISO-8859-1), nothing added or removed; no file: nothing decoded
//       orientation.txt   how the card lay, as the barcode decoder reports it: 1 front up, 2 front
//                         up turned 180 degrees, 3 back up, 4 back up turned 180 degrees (1 without
//                         the file)
//       track1.txt, track2.txt, track3.txt   the magnetic tracks as the head reads them (the
//                         file's bytes); no file: an empty track
//
// A card raises, on the device's thread: card in (20), then magnetic stripe (2), barcodes (4),
// visible images (5), IR images (6) and UV images (7).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace M500.api
{
    /// <summary>
    /// One scanned card: the raw sensor buffers in the layout the device hands to M500_IMG (rows
    /// top down, 24-bit as blue, green, red; IR as one grey byte a pixel) and the decoded data.
    /// </summary>
    internal sealed class ScannedCard
    {
        internal byte[] RgbFront;
        internal byte[] RgbBack;
        internal byte[] IrFront;
        internal byte[] IrBack;
        internal byte[] UvFront;
        internal byte[] UvBack;
        internal string Barcode1D = string.Empty;
        internal string Barcode2D = string.Empty;
        internal int Orientation = 1;
        internal byte[] Track1 = new byte[0];
        internal byte[] Track2 = new byte[0];
        internal byte[] Track3 = new byte[0];
    }

    /// <summary>
    /// Reads the device folder and the cards put into it.
    /// </summary>
    internal static class Device
    {
        internal const string Variable = "M500_DEVICE";
        internal const string ReadyFile = "ready";

        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp" };
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>The device folder; null when the variable is unset or the folder is missing (no device).</summary>
        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(Variable);
                return !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? folder : null;
            }
        }

        /// <summary>The card folders that hold "ready", in name order.</summary>
        internal static string[] ReadyCards(string folder)
        {
            return Directory.GetDirectories(folder)
                .Where(d => File.Exists(Path.Combine(d, ReadyFile)))
                .OrderBy(d => d, StringComparer.Ordinal)
                .ToArray();
        }

        /// <summary>The serial number in serial.txt; 0 when the file is missing or holds no number.</summary>
        internal static ulong SerialNumber(string folder)
        {
            string file = Path.Combine(folder, "serial.txt");
            ulong serial;
            return File.Exists(file) && ulong.TryParse(File.ReadAllText(file).Trim(), out serial) ? serial : 0;
        }

        internal static ScannedCard Scan(string card)
        {
            int orientation;
            return new ScannedCard
            {
                RgbFront = Color24(card, "visible_front", CM500.IMG_XPIX_600, CM500.IMG_YPIX_600),
                RgbBack = Color24(card, "visible_back", CM500.IMG_XPIX_600, CM500.IMG_YPIX_600),
                IrFront = Grey8(Color24(card, "ir_front", CM500.IMG_XPIX_600, CM500.IMG_YPIX_600)),
                IrBack = Grey8(Color24(card, "ir_back", CM500.IMG_XPIX_600, CM500.IMG_YPIX_600)),
                UvFront = Color24(card, "uv_front", CM500.IMG_XPIX_UV, CM500.IMG_YPIX_UV),
                UvBack = Color24(card, "uv_back", CM500.IMG_XPIX_UV, CM500.IMG_YPIX_UV),
                Barcode1D = Latin1.GetString(Bytes(card, "barcode1d.txt")),
                Barcode2D = Latin1.GetString(Bytes(card, "barcode2d.txt")),
                Orientation = int.TryParse(Latin1.GetString(Bytes(card, "orientation.txt")).Trim(), out orientation) ? orientation : 1,
                Track1 = Bytes(card, "track1.txt"),
                Track2 = Bytes(card, "track2.txt"),
                Track3 = Bytes(card, "track3.txt")
            };
        }

        /// <summary>
        /// Stretches the values of a sensor buffer linearly onto 0..255 (the darkest becomes black,
        /// the brightest white): the device's IR and UV enhancement. A flat buffer stays as it is.
        /// </summary>
        internal static byte[] Enhance(byte[] data)
        {
            byte min = 255, max = 0;
            foreach (byte b in data)
            {
                if (b < min) min = b;
                if (b > max) max = b;
            }
            if (max <= min)
            {
                return data;
            }
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (byte)((data[i] - min) * 255 / (max - min));
            }
            return result;
        }

        private static byte[] Bytes(string card, string name)
        {
            string file = Path.Combine(card, name);
            return File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
        }

        /// <summary>
        /// What a sensor of the given size sees of the side image: the image fitted in proportion
        /// and centred on white, as width x height pixels of blue, green, red.
        /// </summary>
        private static byte[] Color24(string card, string name, int width, int height)
        {
            using (var bed = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bed))
                {
                    g.Clear(Color.White);
                    string file = ImageExtensions.Select(e => Path.Combine(card, name + e)).FirstOrDefault(File.Exists);
                    if (file != null)
                    {
                        try
                        {
                            using (var image = new Bitmap(file))
                            {
                                double scale = Math.Min(width / (double)image.Width, height / (double)image.Height);
                                int w = (int)(image.Width * scale), h = (int)(image.Height * scale);
                                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                g.DrawImage(image, new Rectangle((width - w) / 2, (height - h) / 2, w, h));
                            }
                        }
                        catch (ArgumentException e)
                        {
                            Console.Error.WriteLine("M500 device: cannot read " + file + ": " + e.Message);
                        }
                    }
                }
                var data = new byte[width * height * 3];
                BitmapData bits = bed.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    for (int y = 0; y < height; y++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(bits.Scan0 + y * bits.Stride, data, y * width * 3, width * 3);
                    }
                }
                finally
                {
                    bed.UnlockBits(bits);
                }
                return data;
            }
        }

        /// <summary>The grey values (0.299 R + 0.587 G + 0.114 B) of a blue, green, red buffer.</summary>
        private static byte[] Grey8(byte[] bgr)
        {
            var grey = new byte[bgr.Length / 3];
            for (int i = 0, j = 0; i < grey.Length; i++, j += 3)
            {
                grey[i] = (byte)((114 * bgr[j] + 587 * bgr[j + 1] + 299 * bgr[j + 2] + 500) / 1000);
            }
            return grey;
        }
    }
}
