/*
 * Detects the page orientation of a bitmap with Tesseract, after turning it to grayscale and
 * binarizing it with Sauvola thresholding.
 */
using System.Drawing;
using System.IO;
using Tesseract;

namespace ImageProcessing
{
    public class OrientationDetector
    {
        public Orientation DetectOrientation(Bitmap image)
        {
            // A new engine is built on every call from the tessdata folder under the current
            // working directory.
            using (var engine = new TesseractEngine(Path.Combine(System.Environment.CurrentDirectory, "tessdata"), "enm", EngineMode.TesseractOnly))
            using (var pixbitmap = PixConverter.ToPix(image))
            using (Pix pix = pixbitmap.ConvertRGBToGray())
            using (Pix thresholded = pix.BinarizeSauvola(9, 0.1f, true))
            using (var resultPage = engine.Process(thresholded, PageSegMode.OsdOnly))
            {
                float conf;
                Orientation orient;
                // The confidence value is discarded; only the orientation is returned.
                resultPage.DetectBestOrientation(out orient, out conf);

                return orient;
            }
        }
    }
}
