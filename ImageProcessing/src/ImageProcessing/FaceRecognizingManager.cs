/*
 * Builds the detector argument string from the image count, byte sizes and configured score, runs
 * FaceProcessing through Init and Start, and returns its face bytes or null.
 */
using DalviVia.WF.Logging;
using System;
using System.Collections.Generic;
using DalviVia.Utils;

namespace ImageProcessing
{
    public class FaceRecognizingManager
    {
        private static AssemblyUtilsSettings _cfgutils = AssemblyUtilsSettings.Default;
        public byte[] TryFaceCropper(List<byte[]> images)
        {
            try
            {
                float faceScore = _cfgutils.FaceDetectorScore;
                // A single 2048-byte image gives 1 2048 0 followed by the score, the 0 standing in
                // the second length slot.
                string args = images.Count == 1 ?
                   String.Format("{0} {1} 0 {2}", images.Count, images[0].Length, faceScore) :
                   String.Format("{0} {1} {2} {3}", images.Count, images[0].Length, images[1].Length, faceScore);
                using (FaceProcessing fc = new FaceProcessing(args))
                {
                    fc.Init();
                    fc.Start(images);
                    return fc.FaceImg;
                }
            }
            catch (Exception e)
            {
                // Any failure, including an empty list, is logged, turns off UseFaceDetector3 and
                // leads to a null result.
                GlobalLogger.Instance.Exception(e, String.Format("{0}:TryRecognizingImage",this));
                _cfgutils.UseFaceDetector3 = false;
            }
            return null;
        }
    }
}
