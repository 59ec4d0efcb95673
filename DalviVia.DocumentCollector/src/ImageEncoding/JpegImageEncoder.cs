/*
 * Encodes bitmaps as JPEG at quality 100. The constructor finds the JPEG codec and builds the
 * quality parameter once, and EncodeImage reuses both for every bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DalviVia.DocumentCollector.ImageEncoding
{
    class JpegImageEncoder : IImageEncoder
    {
        EncoderParameters _encoderParameters;
        ImageCodecInfo _jpgEncoder;

        public JpegImageEncoder()
        {
            ImageFormat format = ImageFormat.Jpeg;
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (var codec in codecs)
            {
                // Picks the codec whose format GUID matches JPEG; if none matches, both fields
                // stay null.
                if (codec.FormatID == format.Guid)
                {
                    var qualityEncoder = Encoder.Quality;
                    _encoderParameters = new EncoderParameters(1);
                    // Quality takes a long from 0 to 100, so the literal is written as 100L.
                    EncoderParameter qualityParameter = new EncoderParameter(qualityEncoder, 100L);
                    _encoderParameters.Param[0] = qualityParameter;
                    _jpgEncoder = codec;
                    break;
                }
            }
        }

        public byte[] EncodeImage(Bitmap bm)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bm.Save(ms, _jpgEncoder, _encoderParameters);
                // ToArray copies the bytes out before the stream is disposed.
                return ms.ToArray();
            }
        }
    }
}
