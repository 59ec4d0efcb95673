// Stand-in replacement for the Tesseract .NET wrapper (namespace Tesseract), written from this
// program's callers (FaceDetector Orientator, ImageProcessing OrientationDetector and
// ScanImagesKeeper); only the members they use.
namespace Tesseract
{
    /// <summary>Engine choice; the value is the tesseract command's <c>--oem</c> number.</summary>
    public enum EngineMode
    {
        /// <summary>The legacy engine (<c>--oem 0</c>).</summary>
        TesseractOnly = 0,
    }

    /// <summary>Page segmentation; the value is the tesseract command's <c>--psm</c> number.</summary>
    public enum PageSegMode
    {
        /// <summary>Orientation and script detection only (<c>--psm 0</c>).</summary>
        OsdOnly = 0,
    }

    /// <summary>
    /// Where the top of the page points in the image. The callers turn the image clockwise by
    /// 0 (PageUp), 270 (PageRight), 180 (PageDown) or 90 (PageLeft) degrees to set it upright, so
    /// PageRight is a page turned a quarter clockwise and PageLeft one turned a quarter
    /// counter-clockwise.
    /// </summary>
    public enum Orientation
    {
        PageUp = 0,
        PageRight = 1,
        PageDown = 2,
        PageLeft = 3,
    }
}
