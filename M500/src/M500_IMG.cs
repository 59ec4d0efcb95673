/*
 * Keeps one preallocated bitmap per scanner image kind and side, and refills it in place from raw
 * pixel bytes that the scanner exposes through an unmanaged pointer. The constructor gives the
 * 8-bit bitmaps a gray palette and sets each bitmap's DPI. Each public Update method passes a
 * bitmap, its CM500 byte length and its pixel format to UpdateScan0, which copies the bytes
 * through one shared managed buffer into the locked bitmap. Methods ending in Fr write the Rt
 * bitmaps, and those ending in Bk write the Lt ones.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
namespace M500
{
    public class M500_IMG
    {
		//
		// Summary:
		//     Create M500 image from scanner image pointer
		public Bitmap m_RgbFrBmp, m_RgbBkBmp;
        /// <summary>
        /// Bitmaps are created once with fixed sizes and formats; the Update methods overwrite
        /// their pixels and never replace the objects, so references held elsewhere see each new
        /// scan.
        /// </summary>
        public Bitmap m_NatRtBmp = new Bitmap(CM500.IMG_XPIX_NAT,
                CM500.IMG_YPIX_NAT, PixelFormat.Format24bppRgb);
        public Bitmap m_NatLtBmp = new Bitmap(CM500.IMG_XPIX_NAT,
                CM500.IMG_YPIX_NAT, PixelFormat.Format24bppRgb);
        public Bitmap m_600RtBmp = new Bitmap(CM500.IMG_XPIX_600,
                 CM500.IMG_YPIX_600, PixelFormat.Format24bppRgb);
        public Bitmap m_600LtBmp = new Bitmap(CM500.IMG_XPIX_600,
                CM500.IMG_YPIX_600, PixelFormat.Format24bppRgb);
        public Bitmap m_IrRtBmp = new Bitmap(CM500.IMG_XPIX_600,
                CM500.IMG_YPIX_600, PixelFormat.Format8bppIndexed);
        public Bitmap m_IrLtBmp = new Bitmap(CM500.IMG_XPIX_600,
                CM500.IMG_YPIX_600, PixelFormat.Format8bppIndexed);
        public Bitmap m_IrbRtBmp = new Bitmap(CM500.IMG_XPIX_600,
                CM500.IMG_YPIX_600, PixelFormat.Format8bppIndexed);
        public Bitmap m_IrbLtBmp = new Bitmap(CM500.IMG_XPIX_600,
                CM500.IMG_YPIX_600, PixelFormat.Format8bppIndexed);
        public Bitmap m_UvRtBmp = new Bitmap(CM500.IMG_XPIX_UV,
                CM500.IMG_YPIX_UV, PixelFormat.Format24bppRgb);
        public Bitmap m_UvLtBmp = new Bitmap(CM500.IMG_XPIX_UV,
                CM500.IMG_YPIX_UV, PixelFormat.Format24bppRgb);
        public Bitmap m_BlackBmp = new Bitmap(CM500.IMG_XPIX_UV,
                CM500.IMG_YPIX_UV, PixelFormat.Format24bppRgb);
        public Bitmap m_SlFrBmp = new Bitmap(CM500.IMG_XPIX_SL,
                CM500.IMG_YPIX_SL, PixelFormat.Format24bppRgb);
        public Bitmap m_SlBkBmp = new Bitmap(CM500.IMG_XPIX_SL,
                CM500.IMG_YPIX_SL, PixelFormat.Format24bppRgb);
        public Bitmap m_MsBlBmp = new Bitmap(CM500.IMG_XPIX_BL,
                CM500.IMG_YPIX_BL, PixelFormat.Format8bppIndexed);
        public Bitmap m_MsBxBmp = new Bitmap(CM500.IMG_XPIX_MS,
                 CM500.IMG_YPIX_MS, PixelFormat.Format8bppIndexed);
        public Bitmap m_EdgeBmp = new Bitmap(CM500.IMG_XPIX_TE,
                 CM500.IMG_YPIX_TE, PixelFormat.Format24bppRgb);
        public Bitmap m_NullBmp = new Bitmap(2, 2, PixelFormat.Format24bppRgb);//always for erase image buffer
        public
        int m_iLastScan;

        public M500_IMG()
        {//for IR and multispectral set palette to gray
            // Palette returns a copy, so the entries are edited on that copy and assigned back
            // below; without the assignment the bitmaps keep their default palette.
            ColorPalette plt;
            plt = m_IrRtBmp.Palette;
            ColorPalette plt2;
            plt2 = m_IrLtBmp.Palette;
            ColorPalette pltx;
            pltx = m_MsBxBmp.Palette;
            ColorPalette pltbl;
            pltbl = m_MsBlBmp.Palette;
            // Index i maps to gray (i,i,i), so a raw byte of 128 shows as mid gray; an 8bpp
            // indexed palette has 256 entries, 0 to 255.
            for (int i = 0; i <= 255; i++)
            {
                plt.Entries[i] = Color.FromArgb(i, i, i);
                plt2.Entries[i] = Color.FromArgb(i, i, i);
                pltx.Entries[i] = Color.FromArgb(i, i, i);
                pltbl.Entries[i] = Color.FromArgb(i, i, i);
            }

            m_IrRtBmp.Palette = plt;
            m_IrLtBmp.Palette = plt2;
            // The Irb bitmaps get the same gray ramps as the IR bitmaps, so both IR sets display
            // alike.
            m_IrbRtBmp.Palette = plt;
            m_IrbLtBmp.Palette = plt2;
            m_MsBxBmp.Palette = pltx;
            m_MsBlBmp.Palette = pltbl;

            ///X,Y of object points per in, set DPI
            m_NatRtBmp.SetResolution(CM500.IMG_NAT_PPI, CM500.IMG_NAT_PPI);
            // SetResolution changes only the DPI stored with the image, which is used when
            // printing or saving; pixel sizes and buffers stay as allocated.
            m_NatLtBmp.SetResolution(CM500.IMG_NAT_PPI, CM500.IMG_NAT_PPI);
            m_600RtBmp.SetResolution(CM500.IMG_600_PPI, CM500.IMG_600_PPI);
            m_600LtBmp.SetResolution(CM500.IMG_600_PPI, CM500.IMG_600_PPI);
            m_IrRtBmp.SetResolution(CM500.IMG_600_PPI, CM500.IMG_600_PPI);
            m_IrLtBmp.SetResolution(CM500.IMG_600_PPI, CM500.IMG_600_PPI);
            m_IrbRtBmp.SetResolution(CM500.IMG_600_PPI, CM500.IMG_600_PPI);
            m_IrbLtBmp.SetResolution(CM500.IMG_600_PPI, CM500.IMG_600_PPI);
            m_UvRtBmp.SetResolution(CM500.IMG_UV_PPI, CM500.IMG_UV_PPI);
            m_UvLtBmp.SetResolution(CM500.IMG_UV_PPI, CM500.IMG_UV_PPI);
            m_SlFrBmp.SetResolution(CM500.IMG_SL_PPI, CM500.IMG_SL_PPI);
            m_SlBkBmp.SetResolution(CM500.IMG_SL_PPI, CM500.IMG_SL_PPI);
            m_BlackBmp.SetResolution(CM500.IMG_UV_PPI, CM500.IMG_UV_PPI);
            m_EdgeBmp.SetResolution(CM500.IMG_600_PPI, CM500.IMG_600_PPI);

            m_iLastScan = 0;
        }

        /// <summary>
        /// Frees the native image memory of each field-initialized bitmap; an Update call
        /// afterwards would try to lock a disposed bitmap and fail.
        /// </summary>
        public void Dispose()
        {
            m_NatRtBmp.Dispose();
            m_NatLtBmp.Dispose();
            m_600RtBmp.Dispose();
            m_600LtBmp.Dispose();
            m_IrRtBmp.Dispose();
            m_IrLtBmp.Dispose();
            m_IrbRtBmp.Dispose();
            m_IrbLtBmp.Dispose();
            m_UvRtBmp.Dispose();
            m_UvLtBmp.Dispose();
            m_BlackBmp.Dispose();
            m_SlFrBmp.Dispose();
            m_SlBkBmp.Dispose();
            m_MsBlBmp.Dispose();
            m_MsBxBmp.Dispose();
            m_EdgeBmp.Dispose();
            m_NullBmp.Dispose();
        }

        /// <summary>
        /// Staging buffer sized to LEN_RGB, the largest image length, so every Update length fits;
        /// each call overwrites whatever the previous call staged.
        /// </summary>
        private byte[] m_ByteAry = new byte[CM500.LEN_RGB];//max length
        /// <summary>
        /// Locks the whole bitmap, copies iLen bytes from ip into m_ByteAry and from there into the
        /// locked pixel memory, then unlocks. The copy takes two steps because Marshal.Copy moves
        /// data only between managed arrays and unmanaged pointers. ip must point to at least iLen
        /// readable bytes.
        /// </summary>
        void UpdateScan0(Bitmap bm, IntPtr ip, int iLen, PixelFormat pix_fmt)
        {
            Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
            BitmapData bmData = bm.LockBits(rect, ImageLockMode.ReadWrite, pix_fmt);

            // Rows are copied as one block with no per-row stride handling. This lines up only
            // because every row width in bytes is a multiple of four (for example 1880×3 = 5640),
            // so GDI+ adds no row padding and iLen equals stride × height.
            Marshal.Copy(ip, m_ByteAry, 0, iLen);
            Marshal.Copy(m_ByteAry, 0, bmData.Scan0, iLen);

            // Without unlocking, the bitmap can't be drawn or locked again.
            bm.UnlockBits(bmData);
        }

        //
        // Summary:
        //     Natural color complete front image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateNatFr(IntPtr ip)
        {
            // 1880×1180×3 = 6655200 bytes of 24-bit pixels into the front Rt bitmap.
            UpdateScan0(m_NatRtBmp, ip, CM500.LEN_NAT, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     Natural color complete back image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateNatBk(IntPtr ip)
        {
            UpdateScan0(m_NatLtBmp, ip, CM500.LEN_NAT, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     600 RGB color complete front image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateRgbFr(IntPtr ip)
        {
            // 2048×1286×3 = 7901184 bytes, the full size of the staging buffer.
            UpdateScan0(m_600RtBmp, ip, CM500.LEN_RGB, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     600 RGB color complete back image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateRgbBk(IntPtr ip)
        {
            UpdateScan0(m_600LtBmp, ip, CM500.LEN_RGB, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     IR complete front image grayscale format
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateIrFr(IntPtr ip)
        {
            // One byte per pixel, 2048×1286 = 2633728 bytes, shown through the gray palette set in
            // the constructor.
            UpdateScan0(m_IrRtBmp, ip, CM500.LEN_IR, PixelFormat.Format8bppIndexed);
        }

        //
        // Summary:
        //     IR complete back image grayscale format
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateIrBk(IntPtr ip)
        {
            UpdateScan0(m_IrLtBmp, ip, CM500.LEN_IR, PixelFormat.Format8bppIndexed);
        }

        //
        // Summary:
        //     IR complete front image grayscale format
        /// </summary>
        /// <param name="ip"></param>
		public void UpdateIrbFr(IntPtr ip)
        {
            // Same size and format as the IR images, but written to the separate Irb bitmaps so
            // both IR sets can be held at once.
            UpdateScan0(m_IrbRtBmp, ip, CM500.LEN_IR, PixelFormat.Format8bppIndexed);
        }

        //
        // Summary:
        //     IR complete back image grayscale format
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateIrbBk(IntPtr ip)
        {
            UpdateScan0(m_IrbLtBmp, ip, CM500.LEN_IR, PixelFormat.Format8bppIndexed);
        }

        //
        // Summary:
        //     UV front RGB color truncated image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateUvFr(IntPtr ip)
        {
            // 1024×643×3 = 1975296 bytes into the 300 PPI front UV bitmap.
            UpdateScan0(m_UvRtBmp, ip, CM500.LEN_UV, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     UV back RGB color truncated image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateUvBk(IntPtr ip)
        {
            UpdateScan0(m_UvLtBmp, ip, CM500.LEN_UV, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     ED (edge) front true color image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateSliFr(IntPtr ip)
        {
            // 1000×2300×3 = 6900000 bytes into the 1200 PPI front bitmap.
            UpdateScan0(m_SlFrBmp, ip, CM500.LEN_SLI, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     ED (edge) back true color image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateSliBk(IntPtr ip)
        {
            UpdateScan0(m_SlBkBmp, ip, CM500.LEN_SLI, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     ED edge top image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateEdgTp(IntPtr ip)
        {
            // 500×60×3 = 90000 bytes into a single bitmap, with no front and back pair.
            UpdateScan0(m_EdgeBmp, ip, CM500.LEN_EDG, PixelFormat.Format24bppRgb);
        }

        //
        // Summary:
        //     MS IR image grayscale format
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateMsIr(IntPtr ip)
        {
            // 672×700 = 470400 one-byte pixels, shown through the gray palette.
            UpdateScan0(m_MsBxBmp, ip, CM500.LEN_MSX, PixelFormat.Format8bppIndexed);
        }

        //
        // Summary:
        //     MS black image, it is pixel dominant image
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateMsBl(IntPtr ip)
        {
            // 640×400 = 256000 one-byte pixels into the gray-palette bitmap.
            UpdateScan0(m_MsBlBmp, ip, CM500.LEN_BLD, PixelFormat.Format8bppIndexed);
        }
    }
}
