using System.Drawing;
using System.Numerics;

namespace SolvaRio.Faces.Detection
{
    /// <summary>
    /// Margins here widen or shift the face crop; the rotation rules match Face.Crop.
    /// </summary>
    public static class FaceExtensions
    {
        /// <summary>
        /// Crop Bitmap of face from Bitmap with adding offset
        /// </summary>
        /// <param name="face"></param>
        /// <param name="image"></param>
        /// <param name="left">Left margin, pixels to add</param>
        /// <param name="right">Right margin, pixels to add</param>
        /// <param name="top">Top margin, pixels to add</param>
        /// <param name="bottom">Bottom margin, pixels to add</param>
        /// <returns>Face's Bitmap</returns>
        public static Bitmap CropWithOffset(this Face face, Bitmap image,
            int left = 0, int right = 0, int top = 0, int bottom = 0)
        {
            if (face.Degree90RotationTimes > 0)
            {
                using var img = Helpers.RotateImage(image, 90 * face.Degree90RotationTimes);
                var v = calcBoxYXSizeBitmap(face, img, out var w, out var h);
                // Left moves the start right and shrinks the width by the same amount, right
                // widens it, top moves the start down without changing the height, and bottom adds
                // height.
                return Helpers.Crop(img, (int)v.X + left, (int)v.Y + top, (int)w - left + right, (int)h + bottom);
            }

            if (face.Is90AngleRight)
            {
                var v = calcBoxYXSizeBitmap(face, image, out var w, out var h);
                using var c = Helpers.Crop(image, (int)v.X + left, (int)v.Y + top, (int)w - left + right, (int)h + bottom);
                return Helpers.RotateImage(c, 270f);
            }

            if (face.Is90AngleLeft)
            {
                
                var v = calcBoxYXSizeBitmap(face, image, out var w, out var h);
                using var c = Helpers.Crop(image, (int)v.X + left, (int)v.Y + top, (int)w - left + right, (int)h + bottom);
                return Helpers.RotateImage(c, 90f);
            }
            else
            {
                var v = calcBoxYXSizeBitmap(face, image, out var w, out var h);
                return Helpers.Crop(image, (int)v.X + left, (int)v.Y + top, (int)w - left + right, (int)h + bottom);
            }
        }

        /// <summary>
        /// Crop Bitmap of face from Bitmap with adding offset
        /// </summary>
        /// <param name="face"></param>
        /// <param name="image"></param>
        /// <param name="left">Left margin, Face's width percents to add</param>
        /// <param name="right">Right margin, Face's width percents to add</param>
        /// <param name="top">Top margin, Face's height percents to add</param>
        /// <param name="bottom">Bottom margin, Face's height percents to add</param>
        /// <returns>Face's Bitmap</returns>
        public static Bitmap CropWithOffsetPercent(this Face face, Bitmap image,
            float left = 0, float right = 0, float top = 0, float bottom = 0)
        {
            if (face.Degree90RotationTimes > 0)
            {
                using var img = Helpers.RotateImage(image, 90 * face.Degree90RotationTimes);
                return cropPercent(img, face, left, right, top, bottom);
            }

            if (face.Is90AngleRight)
            {
                using var c = cropPercent(image, face, left, right, top, bottom);
                return Helpers.RotateImage(c, 270f);
            }

            if (face.Is90AngleLeft)
            {
                    using var c = cropPercent(image, face, left, right, top, bottom);
                    return Helpers.RotateImage(c, 90f);
            }
            else
            {
                return cropPercent(image, face, left, right, top, bottom);
            }
        }

        /// <summary>
        /// Same scaling as Face's private helper, kept here because that one is not reachable.
        /// </summary>
        private static Vector4 calcBoxYXSizeBitmap(Face face, Bitmap image, out float w, out float h)
        {
            var boxRectPixel = face.Box *
                               new Vector4(image.Width, image.Height, image.Width, image.Height);
            w = boxRectPixel.Z - boxRectPixel.X;
            h = boxRectPixel.W - boxRectPixel.Y;
            return boxRectPixel;
        }

        private static Bitmap cropPercent(Bitmap img, Face face, float left, float right, float top, float bottom)
        {
            var v = calcBoxYXSizeBitmap(face, img, out var w, out var h);
            // Percent margins scale with the pixel box. Example: a 200-pixel-wide box with left 10
            // gives a 20-pixel margin, truncated toward zero.
            var lf = (int)(w / 100 * left);
            var rt = (int)(w / 100 * right);
            var t = (int)(h / 100 * top);
            var b = (int)(h / 100 * bottom);
            return Helpers.Crop(img, (int)v.X + lf, (int)v.Y + t, (int)w - lf + rt, (int)h + b);
        }
    }
}
