/*
 * Holds the fixed pixel sizes, pixels-per-inch resolutions and raw byte lengths of each scanner
 * image kind; the image buffers use them to allocate bitmaps and to size their copies.
 */
using System.Drawing.Imaging;
namespace M500
{
    public class CM500
    {
        //image dimension definition, dimension unit is pixel
        public const int IMG_XPIX_NAT = 1880;
        public const int IMG_YPIX_NAT = 1180;
        public const int IMG_XPIX_600 = 2048;
        public const int IMG_YPIX_600 = 1286;
        public const float IMG_NAT_PPI = 550F;
        public const float IMG_600_PPI = 600F;
        public const float IMG_UV_PPI = 300F;
        public const float IMG_SL_PPI = 1200F;
        public const int IMG_XPIX_UV = 1024;
        public const int IMG_YPIX_UV = 643;
        public const int IMG_XPIX_SL = 1000;
        public const int IMG_YPIX_SL = 2300;
        public const int IMG_XPIX_MS = 672;
        public const int IMG_YPIX_MS = 700;
        public const int IMG_XPIX_BL = 640;
        public const int IMG_YPIX_BL = 400;
        public const int IMG_XPIX_TE = 500;
        public const int IMG_YPIX_TE = 60;
        //image length
        public const int LEN_NAT = 6655200;
        /// <summary>
        /// Each length is width × height × bytes per pixel: LEN_RGB 2048×1286×3 = 7901184 is the
        /// largest, and one-byte kinds such as LEN_IR use 2048×1286 = 2633728.
        /// </summary>
        public const int LEN_RGB = 7901184;
        public const int LEN_IR = 2633728;
        public const int LEN_UV = 1975296;
        public const int LEN_SLI = 6900000;
        public const int LEN_EDG = 90000;
        public const int LEN_MSX = 470400;
        public const int LEN_BLD = 256000;
    }
}
