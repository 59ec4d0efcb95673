/*
 * Encodes a bitmap as PNG into a byte array with the built-in PNG format and no extra encoder
 * parameters.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DalviVia.DocumentCollector.ImageEncoding
{
    class PngImageEncoder : IImageEncoder
    {
        public byte[] EncodeImage(Bitmap bm)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bm.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
