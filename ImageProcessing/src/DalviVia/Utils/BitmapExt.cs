/*
 * Scales bitmaps, converts between bitmaps and byte arrays, crops images, and draws rectangle
 * outlines, all as extension methods with no shared state. The byte-array methods decode their
 * input into a Bitmap over a MemoryStream, edit it with Graphics, and re-encode it through
 * ToByteArray, so their result is JPEG whatever the input format was. The scaling methods keep the
 * source pixel format. For 8bpp indexed images, ToLowerResolution and Resize use the Bitmap(Image,
 * Size) constructor instead, because Graphics.FromImage cannot draw onto an indexed bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace DalviVia.Utils
{
    public static class BitmapExt
    {
        /// <summary>
        /// Stretches the image to exactly targetWidth by targetHeight without keeping its aspect
        /// ratio. For example, 3000x1800 gets a scale of 0.5 on both axes.
        /// </summary>
        public static Bitmap ToLowerResolution(this Bitmap image, int targetWidth = 1500, int targetHeight = 900)
        {
            int width = image.Size.Width;
            int height = image.Size.Height;
            Bitmap bitmap = null;
            if (image.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                bitmap = new Bitmap(image, new Size(targetWidth, targetHeight));
            }
            else
            {
                bitmap = new Bitmap(targetWidth, targetHeight, image.PixelFormat);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // On a zero-area source the transform is skipped, which avoids dividing by
                    // zero.
                    if(width*height > 0)
                        graphics.ScaleTransform((float)targetWidth / width, (float)targetHeight / height);
                    // The image is drawn at its own pixel coordinates, and the scale transform
                    // maps them onto the new canvas. That is why the destination rectangle uses
                    // the source size.
                    graphics.DrawImage(image, new Rectangle(0, 0, width, height),
                        new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
                }
            }
            return bitmap;
        }

              /// <summary>
              /// Does the same as the non-indexed branch of ToLowerResolution, with no separate
              /// path for indexed pixel formats.
              /// </summary>
              public static Bitmap ChangeBitmapResolution(this Bitmap image, int newWidth, int newHeight)
            {
                int width = image.Size.Width;
                int height = image.Size.Height;

                Bitmap bitmap = new Bitmap(newWidth, newHeight, image.PixelFormat);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    
                    if (width * height > 0)
                        graphics.ScaleTransform((float)newWidth / width, (float)newHeight / height);
                    graphics.DrawImage(image, new Rectangle(0, 0, width, height),
                        new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
                }
                

                return bitmap;
            }


        public static Bitmap ToBitmap(this byte[] bytes)
        {
            // The stream is left open: GDI+ reads from it for the bitmap's lifetime.
            var ms = new MemoryStream(bytes);
            {
                return new Bitmap(ms);
            }
        }

        /// <summary>
        /// Always encodes as JPEG. The caller keeps ownership of the bitmap.
        /// </summary>
        public static byte[] ToByteArray(this Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        public static byte[] CropImage(this byte[] inputImg, System.Drawing.Rectangle cropRectangle)
        {
            using (var ms = new MemoryStream(inputImg))
            using (var originalBmp = new Bitmap(ms))
            {
                // Clamps the rectangle to the image one axis at a time. A negative X or Y moves
                // only the position and leaves the size as it is. For example, on a 100x80 image,
                // X=-10 Y=70 W=50 H=20 becomes X=0 Y=70 W=50 H=10.
                if (cropRectangle.X < 0)
                    cropRectangle.X = 0;
                else if (cropRectangle.X > originalBmp.Width)
                    cropRectangle.X = originalBmp.Width;

                if (cropRectangle.X + cropRectangle.Width > originalBmp.Width)
                    cropRectangle.Width = originalBmp.Width - cropRectangle.X;


                if (cropRectangle.Y < 0)
                    cropRectangle.Y = 0;
                else if (cropRectangle.Y > originalBmp.Height)
                    cropRectangle.Y = originalBmp.Height;

                if (cropRectangle.Y + cropRectangle.Height > originalBmp.Height)
                    cropRectangle.Height = originalBmp.Height - cropRectangle.Y;

                // If an edge was clamped onto the image border, the width or height becomes zero
                // and this constructor throws.
                using (var outputBmp = new Bitmap(cropRectangle.Width, cropRectangle.Height))
                {
                    using (Graphics g = Graphics.FromImage(outputBmp))
                        g.DrawImage(originalBmp, new Rectangle(0, 0, outputBmp.Width, outputBmp.Height), cropRectangle, GraphicsUnit.Pixel);
                    return outputBmp.ToByteArray();
                }
            }
        }

        /// <summary>
        /// The pen width is in pixels and is centred on the rectangle's edges. Only the decoded
        /// copy is drawn on, so inputImg itself is unchanged.
        /// </summary>
        public static byte[] DrawRectangle(this byte[] inputImg, System.Drawing.Rectangle rect, System.Drawing.Color color, int width)
        {
            using (var ms = new MemoryStream(inputImg))
            using (var originalBmp = new Bitmap(ms))
            {
                using (Graphics g = Graphics.FromImage(originalBmp))
                using (Pen p = new Pen(color, width))
                {
                    g.DrawRectangle(p, rect);
                }
                return originalBmp.ToByteArray();
            }
        }


        /// <summary>
        /// Maintain aspect ratio and resize
        /// </summary>
        /// <param name="image"></param>
        /// <param name="targetWidth"></param>
        /// <returns></returns>
        public static Bitmap Resize(this Bitmap image, int targetWidth = 1500)
        {
            int width = image.Size.Width;
            int height = image.Size.Height;
            // A zero-area image is returned as the same instance, not as a copy.
            if (width * height == 0)
            {
                return image;
            }

            // For example, 2000x1000 gives an aspect ratio of 0.5, so targetHeight is 750. A
            // fractional height is truncated when the bitmap is created.
            var aspectRatio = height / (float)width;
            var targetHeight = targetWidth * aspectRatio;
            Bitmap bitmap = null;
            if (image.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                bitmap = new Bitmap(image, new Size(targetWidth, (int)targetHeight));
            }
            else
            {
                bitmap = new Bitmap(targetWidth, (int)targetHeight, image.PixelFormat);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // The vertical scale uses the unrounded float height, so it can differ
                    // slightly from the truncated canvas height.
                    graphics.ScaleTransform(targetWidth / (float)width, targetHeight / height);
                    graphics.DrawImage(image, new Rectangle(0, 0, width, height),
                        new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
                }
            }
            return bitmap;
        }
    }
}
