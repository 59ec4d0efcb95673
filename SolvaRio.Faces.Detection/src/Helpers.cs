/*
 * Bitmap utilities built on System.Drawing: orientation correction from an image property, plain
 * and aspect-preserving resizes, rectangular crops, and rotation onto an enlarged canvas.
 * RotateByExif changes the bitmap in place. The other methods leave the source untouched and
 * return a new Bitmap that the caller owns and must dispose. Crop and RotateImage copy the source
 * resolution to the new bitmap whenever the source reports non-zero values.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace SolvaRio.Faces.Detection
{
    public static class Helpers
    {
        /// <summary>
        /// Reads the first byte of the property value as an orientation code and maps codes 2 to 8
        /// onto the matching RotateFlip. Code 1 and any unlisted code leave the pixels as they are,
        /// and an absent property means nothing happens at all.
        /// </summary>
        public static void RotateByExif(this Bitmap image)
        {
            if (image.PropertyIdList.Contains(0x0112))
            {
                int orientation = image.GetPropertyItem(0x112).Value[0];

                switch (orientation)
                {
                    case 1:
                        // No rotation required.
                        break;
                    case 2:
                        image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        break;
                    case 3:
                        image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    case 4:
                        image.RotateFlip(RotateFlipType.Rotate180FlipX);
                        break;
                    case 5:
                        image.RotateFlip(RotateFlipType.Rotate90FlipX);
                        break;
                    case 6:
                        image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case 7:
                        image.RotateFlip(RotateFlipType.Rotate270FlipX);
                        break;
                    case 8:
                        image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                }
                // Removing the property after applying it means a second call finds nothing and
                // does not turn the image again.
                image.RemovePropertyItem(0x0112);
            }
        }

        /// <summary>
        /// Stretches the whole source onto a width by height canvas without keeping its aspect
        /// ratio; for example, 400×200 to 100×100 shrinks horizontally by 4 and vertically by 2.
        /// The Graphics is disposed on return; the returned bitmap is not.
        /// </summary>
        public static Bitmap ResizeImage(this Bitmap image, int width, int height)
        {
            var dest = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(dest))
            {
                graphics.InterpolationMode = InterpolationMode.High;
                graphics.DrawImage(image, 0, 0, width, height);
                return dest;
            }
        }

        /// <summary>
        /// Copies the source rectangle (x, y, width, height) to the origin of a new bitmap of that
        /// size. Where the rectangle reaches past the source edges, those parts of the result stay
        /// blank. A zero or negative width or height makes the Bitmap constructor throw
        /// ArgumentException.
        /// </summary>
        public static Bitmap Crop(this Bitmap source, int x, int y, int width, int height)
        {
            var dest = new Bitmap(width, height);
            // Matching the resolution keeps DrawImage from rescaling by a DPI difference, so one
            // source pixel maps to one destination pixel.
            if (source.HorizontalResolution != 0 && source.VerticalResolution != 0)
                dest.SetResolution(source.HorizontalResolution, source.VerticalResolution);

            using (var graphics = Graphics.FromImage(dest))
            {
                graphics.DrawImage(source, 0, 0, new Rectangle(x, y, width, height), GraphicsUnit.Pixel);
                return dest;
            }
        }

        /// <summary>
        /// The canvas is the bounding box of the rotated image; a 100×100 image at 45 degrees gives
        /// ceil(70.71 + 70.71) = 142 on each side. Positive angles turn clockwise on screen because
        /// the y axis points down.
        /// </summary>
        public static Bitmap RotateImage(this Bitmap img, float rotationAngle)
        {
            var RotationAngleRadians = rotationAngle * Math.PI / 180.0;
            var CosOfRotationAngle = Math.Cos(RotationAngleRadians);
            var SinOfRotationAngle = Math.Sin(RotationAngleRadians);
            var bmp = new Bitmap(
                (int)Math.Ceiling(Math.Abs(img.Width * CosOfRotationAngle) + Math.Abs(img.Height * SinOfRotationAngle)),
                (int)Math.Ceiling(Math.Abs(img.Height * CosOfRotationAngle) + Math.Abs(img.Width * SinOfRotationAngle)));
            if (img.HorizontalResolution != 0 && img.VerticalResolution != 0)
                bmp.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            using (var gfx = Graphics.FromImage(bmp))
            {
                gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gfx.SmoothingMode = SmoothingMode.AntiAlias;
                var matrix = gfx.Transform;
                // Appending a rotation about the canvas centre and then drawing the image centred
                // on that canvas turns it about its own centre, so no corner is cut off.
                matrix.RotateAt(rotationAngle, new PointF((float)bmp.Width / 2, (float)bmp.Height / 2), MatrixOrder.Append);
                gfx.Transform = matrix;
                gfx.DrawImage(img, new PointF((float)(bmp.Width - img.Width) / 2, (float)(bmp.Height - img.Height) / 2));
                return bmp;
            }
        }

        /// <summary>
        /// Scales the image into the top-left corner of a black canvas and returns how much canvas
        /// is left to the right of and below the drawn image.
        /// </summary>
        public static (Bitmap bitmap, int paddingWidth, int paddingHeight) ResizeImageWithPad(this Bitmap image, int width, int height,
            int strideIfDynamic, bool strict = true)
        {
            var originWidth = image.Width;
            var originHeight = image.Height;

            int resizeWidth = originWidth;
            int resizeHeight = originHeight;
            // Only width is checked for the -1 flag, and height is then ignored. Otherwise the
            // smaller scale factor is used so the image fits both limits: 1280×720 into 640×640
            // gives factors 0.5 and 0.889, so the result is 640×360 with padding (0, 280).
            if (width != -1) // if width == -1, dynamic width and height
            {
                float ratioW = (float)width / originWidth;
                float ratioH = (float)height / originHeight;
                var ratio = ratioH < ratioW ? ratioH : ratioW;
                resizeWidth = (int)(originWidth * ratio);
                resizeHeight = (int)(originHeight * ratio);
            }
            else
            {
                // Dynamic size keeps the original scale and rounds the canvas up to a multiple of
                // the stride: 1000×750 with stride 32 gives 1024×768 and padding (24, 18). A
                // stride of 0 throws DivideByZeroException here.
                width = originWidth;
                height = originHeight;
                if (width % strideIfDynamic != 0)
                    width += strideIfDynamic - (width % strideIfDynamic);
                if (height % strideIfDynamic != 0)
                    height += strideIfDynamic - (height % strideIfDynamic);
            }

            // Non-strict mode drops the requested canvas and instead rounds the scaled size up to
            // the stride: 640×360 with stride 32 becomes 640×384 with padding (0, 24).
            if (!strict)
            {
                width = resizeWidth;
                height = resizeHeight;
                if (width % strideIfDynamic != 0)
                    width += strideIfDynamic - (width % strideIfDynamic);
                if (height % strideIfDynamic != 0)
                    height += strideIfDynamic - (height % strideIfDynamic);
            }

            var dest = new Bitmap(width, height);
            using var graphics = Graphics.FromImage(dest);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // Clearing first makes the padding area black rather than transparent.
            graphics.Clear(Color.Black);
            graphics.DrawImage(image, 0, 0, resizeWidth, resizeHeight);
            return (dest, width - resizeWidth, height - resizeHeight);
        }
    }
}
