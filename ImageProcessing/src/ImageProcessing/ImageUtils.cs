/*
 * Re-encodes an image held in a byte array as JPEG with FreeImage, returning null after logging
 * when loading or saving fails.
 */
using System;
using FreeImageAPI;
using DalviVia.WF.Logging;

namespace ImageProcessing
{
    public class ImageUtils
    {
        public static byte[] ConvertJpg2ToJpg(byte[] img)
        {
            try
            {
                using (var ms = new System.IO.MemoryStream(img))
                {
                    // With no format given, FreeImage detects the source format from the stream
                    // contents.
                    var im = FreeImage.LoadFromStream(ms);
                    try
                    {
                        using (var outStream = new System.IO.MemoryStream())
                        {
                            FreeImage.SaveToStream(im, outStream, FREE_IMAGE_FORMAT.FIF_JPEG);
                            return outStream.ToArray();
                        }
                    }
                    finally
                    {
                        // Frees the native FreeImage bitmap whether or not saving succeeded.
                        FreeImage.UnloadEx(ref im);
                    }
                }
            }
            catch(Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                return null;
            }
        }
    }
}
