/*
 * Stores a bitmap as JPEG bytes at quality 100, along with its horizontal and vertical DPI, using
 * one JPEG encoder and one parameter set shared by all instances.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace DalviVia.Readers.Core {
    public class RawImage {
        public byte[] ImageData { get; set; }
        public float DpiX { get; set; }
        public float DpiY { get; set; }

        static ImageCodecInfo encoder;
        static EncoderParameters encParams;

        static RawImage() {
            // First throws InvalidOperationException if no JPEG encoder is installed, which fails
            // the type initializer.
            encoder = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            encParams = new EncoderParameters(1);
            encParams.Param[0] = new EncoderParameter(Encoder.Quality, 100L);
        }

        public RawImage(Bitmap rawBitmap) {
            // A null bitmap leaves ImageData null and both DPI values at 0.
            if (rawBitmap == null) {
                return;
            }
            DpiX = rawBitmap.HorizontalResolution;
            DpiY = rawBitmap.VerticalResolution;
            using (MemoryStream stream = new MemoryStream()) {
                rawBitmap.Save(stream, encoder, encParams);
                ImageData = stream.ToArray();
            }
        }
    }
}
