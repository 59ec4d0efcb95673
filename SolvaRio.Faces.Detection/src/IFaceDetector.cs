/*
 * Declares a disposable face-detection contract over bitmaps: find every face or a single face,
 * optionally trying rotations, and choose one face from a list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SolvaRio.Faces.Detection
{
    public interface IFaceDetector
        : IDisposable
    {
        IReadOnlyList<Face> Detect(Bitmap image);

        IReadOnlyList<Face> DetectWithRotation(Bitmap image);

        Face DetectSingle(Bitmap image);

        Face DetectSingleWithRotation(Bitmap image);

        Face GetMaxFace(IReadOnlyList<Face> faces);
    }
}
