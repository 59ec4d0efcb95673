/*
 * Turns a bitmap into JPEG bytes, and crops or rotates a bitmap around a detected face rectangle,
 * all as extension methods on Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SolvaRio.ML.Validation.Photo;
using Rectangle = System.Drawing.Rectangle;

namespace FaceDetector.ImageProcessing
{
    internal static class BitmapExtention
    {
        /// <summary>
        /// Encodes as JPEG and then disposes bmp itself, so calling this hands the bitmap over, and
        /// the caller must not use it afterwards.
        /// </summary>
        public static byte[] ToArray(this Bitmap bmp)
        {
            using (var stream = new MemoryStream())
            {
                bmp.Save(stream, ImageFormat.Jpeg);
                byte[] bytes = stream.ToArray();
                bmp.Dispose();
                return bytes;
            }
        }
    }

    internal static class Transformer
    {
        /// <summary>
        /// Pads the face rectangle into a wider box and copies that region into a new bitmap the
        /// caller owns. Example: a 100x80 face at (200,150) gives margins 20 and 16, width
        /// 100+60+5=165, height 80+40=120, left 200-30-10=160 and top 150-18-5=127.
        /// </summary>
        internal static Bitmap CropImage(this Bitmap img, FaceInfo result)
        {
            float Width = result.Rectangle.Width;
            float Height = result.Rectangle.Height;
            float Left = result.Rectangle.X;
            float Top = result.Rectangle.Y;
            // Margins are a fifth of the face size, truncated to whole pixels before use.
            float BoundaryX = (int)(Width / 5);
            float BoundaryY = (int)(Height / 5);
            // Width and height are capped at the image size, and left and top at zero, each
            // independently of the others.
            int boundWidth = Math.Min((int)Width + (int)(3 * BoundaryX) + 5, img.Width);
            int boundHeight = Math.Min((int)Height + (int)(2.5 * BoundaryY), img.Height);
            int boundLeft = Math.Max((int)Left - (int)(1.5 * BoundaryX) - 10, 0);
            int boundTop = Math.Max((int)Top - (int)(1.15 * BoundaryY) - 5, 0);
            
            Bitmap target = new Bitmap(boundWidth, boundHeight);

            using (Graphics g = Graphics.FromImage(target))
            {
                Rectangle cropRect = new Rectangle(boundLeft, boundTop, boundWidth, boundHeight);
                g.DrawImage(img, new Rectangle(0, 0, target.Width, target.Height), cropRect, GraphicsUnit.Pixel);
                g.Save();
                return target;
            }
        }

        /// <summary>
        /// Rotates in place; only 90, 180 and 270 do anything, and any other angle, including 0,
        /// leaves the bitmap unchanged.
        /// </summary>
        internal static void Rotate(this Bitmap img, int angle)
        {
            switch (angle)
            {
                case 90:
                    img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }
        }
    }
}
