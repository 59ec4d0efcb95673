/*
 * Estimates page orientation with Tesseract's orientation detection, rotates the bitmap to match,
 * and reports whether a usable orientation was found.
 */
using FaceDetector.ImageProcessing;
using SolvaRio.ML.Validation.Photo;
using System;
using System.IO;
using Tesseract;

namespace FaceDetector
{
    class Orientator
    {
        internal static bool Orientate(System.Drawing.Bitmap bmp)
        {
            bool onSuccess;
            // The bitmap is rotated only when detection succeeded; on failure it is left as it was
            // and false is returned.
            int angle = GetRotationAngle(bmp, out onSuccess);
            if (!onSuccess)
            {
                return false;
            }
            bmp.Rotate(angle);
            return true;
        }

        private static int GetRotationAngle(System.Drawing.Bitmap image, out bool success)
        {
            try
            {
                // A new engine is built on every call, loading its data from a tessdata folder
                // under the current directory.
                using (var tessEngine = new TesseractEngine(Path.Combine(Environment.CurrentDirectory, "tessdata"), "enm", EngineMode.TesseractOnly))
                {
                    // The image is converted to grayscale and Sauvola-binarised before the
                    // orientation-only page analysis runs.
                    using (var pix = PixConverter.ToPix(image))
                    using (var grayPix = pix.ConvertRGBToGray())
                    using (var binaryPix = grayPix.BinarizeSauvola(9, 0.1f, true))
                    using (var page = tessEngine.Process(binaryPix, PageSegMode.OsdOnly))
                    {
                        float confidence;
                        Orientation orientation;
                        page.DetectBestOrientation(out orientation, out confidence);
                        // Orientations reported with a confidence below 0.1 count as failures.
                        success = confidence >= 0.1;
                        if (!success)
                        {
                            return -1;
                        }
                        int angle = GetAngle(orientation);
                        success = angle != -1;
                        return angle;
                    }
                }
            }
            catch (Exception)
            {
                // Any Tesseract or conversion error counts as no orientation found.
                success = false;
                return -1;
            }
        }

        /// <summary>
        /// Maps each detected orientation to the angle passed to Rotate, for example PageRight to
        /// 270. Any other value gives -1, which GetRotationAngle turns into a failure.
        /// </summary>
        private static int GetAngle(Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.PageUp:
                    return 0;
                case Orientation.PageRight:
                    return 270;
                case Orientation.PageDown:
                    return 180;
                case Orientation.PageLeft:
                    return 90;
                default:
                    return -1;
            }
        }
    }
}
