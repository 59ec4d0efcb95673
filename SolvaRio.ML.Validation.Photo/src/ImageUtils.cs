/*
 * Turns encoded image bytes or a Bitmap into a raw pixel buffer padded with a black border, and
 * returns it as ImagePixelData with its size, stride and border. Both overloads take the same
 * steps: clamp the border to zero or more, reset the resolution to 96 DPI, draw the source onto a
 * larger black canvas, then lock the canvas and copy its bytes out. The size of the original image
 * is found by subtracting the border from the canvas size. Any failure on the way is rethrown as
 * ImageException with the cause as inner exception.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using SolvaRio.ML.Validation.Photo.Exceptions;

namespace SolvaRio.ML.Validation.Photo
{
    internal static class ImageUtils
    {
        public static ImagePixelData GetPixelData(byte[] imageBytes, int borderOffset = 0)
        {
            try
            {
                // A negative border becomes 0, so the canvas is never smaller than the source.
                borderOffset = Math.Max(borderOffset, 0);
                using (var stream = new MemoryStream(imageBytes))
                {
                    int width, height, stride;
                    byte[] pixelsBuf;

                    using (Bitmap src = new Bitmap(stream))
                    { 
                        // Resolutions other than 96 DPI are reset to 96, because DrawImage scales by
                        // DPI and the image would otherwise not be drawn at its pixel size.
                        if (src.VerticalResolution != 96 || src.HorizontalResolution != 96)
                        {
                            src.SetResolution(96, 96);
                        }

                        Size size = src.Size;
                        // New canvas in the source pixel format, so the stride and byte layout
                        // match the source; indexed sources use a 32 bpp ARGB canvas instead.
                        using (var dst = new Bitmap(size.Width + borderOffset, size.Height + borderOffset, GetCanvasFormat(src.PixelFormat)))
                        {
                            using (var graphics = Graphics.FromImage(dst))
                            {
                                graphics.FillRectangle(Brushes.Black, 0, 0, dst.Width, dst.Height);
                                // Integer division splits an odd border unevenly: with
                                // borderOffset 11 the image starts at (5, 5), leaving 5 black
                                // pixels on the left and top and 6 on the right and bottom.
                                int offset = borderOffset / 2;
                                graphics.DrawImage(src, new System.Drawing.Point(offset, offset));
                            }

                            // The bits are read in the canvas's own format, so the buffer keeps
                            // the canvas's byte layout, which is the source format unless it was
                            // indexed.
                            BitmapData srcData = dst.LockBits(new System.Drawing.Rectangle(0, 0, dst.Width, dst.Height), ImageLockMode.ReadOnly, dst.PixelFormat);
                            width = srcData.Width;
                            height = srcData.Height;
                            stride = srcData.Stride;
                            // GDI+ pads each row to a multiple of 4 bytes, so the stride can
                            // exceed the visible bytes per row: a 101 px wide 24 bpp row holds 303
                            // bytes but has a stride of 304.
                            int bufferSize = srcData.Stride * srcData.Height;
                            pixelsBuf = new byte[bufferSize];
                            Marshal.Copy(srcData.Scan0, pixelsBuf, 0, bufferSize);
                            dst.UnlockBits(srcData);
                        }
                    }

                    var result = new ImagePixelData
                    {
                        Width = width,
                        Height = height,
                        Stride = stride,
                        PixelData = pixelsBuf,
                        BorderOffset = borderOffset,
                        OriginHeight = height - borderOffset,
                        OriginWidth = width - borderOffset,
                    };
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Undecodable bytes, which make the Bitmap constructor throw, also end up here.
                throw new ImageException(ex);   
            }
        }

        public static ImagePixelData GetPixelData(Bitmap bitmap, int borderOffset = 0)
        {
            try
            {
                borderOffset = Math.Max(borderOffset, 0);

                if (bitmap.VerticalResolution != 96 || bitmap.HorizontalResolution != 96)
                {
                    // This changes the resolution of the Bitmap the caller passed in, not a copy.
                    bitmap.SetResolution(96, 96);
                }

                int width, height, stride;
                byte[] pixelsBuf;

                Size size = bitmap.Size;
                using (var dst = new Bitmap(size.Width + borderOffset, size.Height + borderOffset, GetCanvasFormat(bitmap.PixelFormat)))
                {
                    using (var graphics = Graphics.FromImage(dst))
                    {
                        graphics.FillRectangle(Brushes.Black, 0, 0, dst.Width, dst.Height);
                        int offset = borderOffset / 2;
                        graphics.DrawImage(bitmap, new System.Drawing.Point(offset, offset));
                    }

                    BitmapData srcData = dst.LockBits(new System.Drawing.Rectangle(0, 0, dst.Width, dst.Height), ImageLockMode.ReadOnly, dst.PixelFormat);

                    width = srcData.Width;
                    height = srcData.Height;
                    stride = srcData.Stride;

                    int bufferSize = srcData.Stride * srcData.Height;
                    pixelsBuf = new byte[bufferSize];

                    Marshal.Copy(srcData.Scan0, pixelsBuf, 0, bufferSize);
                    dst.UnlockBits(srcData);
                }

                var result = new ImagePixelData
                {
                    Width = width,
                    Height = height,
                    Stride = stride,
                    PixelData = pixelsBuf,
                    BorderOffset = borderOffset,
                    OriginHeight = height - borderOffset,
                    OriginWidth = width - borderOffset,
                };

                return result;
            }
            catch (Exception ex)
            {
                throw new ImageException(ex);
            }
        }

        /// <summary>
        /// Graphics.FromImage cannot draw on an indexed bitmap, so for example Format8bppIndexed
        /// becomes Format32bppArgb, while Format24bppRgb is kept as it is.
        /// </summary>
        private static PixelFormat GetCanvasFormat(PixelFormat format)
        {
            return (format & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : format;
        }
        
    }
}
