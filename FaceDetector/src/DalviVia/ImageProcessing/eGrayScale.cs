/*
 * Names the grayscale modes that Filtrator passes to GrayScaler.GrayScale.
 */
using System.Drawing.Imaging;

namespace DalviVia.ImageProcessing
{
    public enum eGrayScale
    {
        Intensity,
        Value,
        Luma,
        Luminance,
        Luster
    }
}
