/*
 * Finds a face in one or two encoded images and returns it cropped as JPEG bytes, or null when no
 * face scores above the threshold. Each image is decoded and searched on its own task, and the
 * image whose face scores higher is kept. That face is then cut from a fresh decode of the same
 * bytes. Any exception during detection, selection or cropping ends the process with exit code 488
 * instead of returning.
 */
using FaceDetector.ImageProcessing;
using SolvaRio.Faces.Detection;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FaceDetector
{
    class ImageHandler
    {
        private readonly CancellationTokenSource cancelTokenSource;

        /// <summary>
        /// A detected face's score must be strictly greater than this threshold before the face is
        /// cropped.
        /// </summary>
        internal ImageHandler(CancellationTokenSource token, float score)
        {
            cancelTokenSource = token;
            _score = score;
        }

        internal byte[] GetFace(byte[] img1, byte[] img2)
        {
            Face face = null;
            byte[] data = null;
            try
            {
                t1 = new Task<Face>(() => GetFace(img1));

                if (img2 != null)
                {
                    t2 = new Task<Face>(() => GetFace(img2));

                    t1.Start();
                    t2.Start();

                    t1.Wait();
                    t2.Wait();

                    // A task that found no face counts as score 0. The comparison below is strict,
                    // so a tie picks the second image: with scores 0.8 and 0.8, img2 and its face
                    // are used.
                    float t1Score = t1.Result?.Score != null ? t1.Result.Score : 0f;
                    float t2Score = t2.Result?.Score != null ? t2.Result.Score : 0f;

                    if (t1Score > t2Score)
                    {
                        face = t1?.Result;
                        data = img1;
                    }
                    else
                    {
                        face = t2?.Result;
                        data = img2;
                    }
                }
                else
                {
                    t1.Start();

                    t1.Wait();

                    face = t1?.Result;
                    data = img1;
                }

                // A null face fails this test, so nothing is cropped and null is returned. With a
                // threshold of 0.5, a face scoring exactly 0.5 is also rejected.
                if (face?.Score > _score)
                    return CropFace(data, face);
            }
            catch (Exception ex)
            {
                Environment.Exit(488);
            }
            return null;
        }

        private Task<Face> t1;
        private Task<Face> t2;
        private float _score;

        /// <summary>
        /// Crops the bitmap.
        /// </summary>
        /// <param name="data">The image data.</param>
        /// <param name="face">The detected face.</param>
        /// <returns>The cropped face as JPEG bytes.</returns>
        private byte[] CropFace(byte[] data, Face face)
        {
            try
            {
                using (var ms = new MemoryStream(data))
                {
                    using (var bmp = new Bitmap(ms))
                    {
                        // ToArray encodes the crop to JPEG and disposes the cropped bitmap.
                        return face.CropWithOffsetPercent(bmp, -3, 1, -2, 5).ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                Environment.Exit(488);
            }
            return null;
        }

        private Face GetFace(byte[] data)
        {
            try
            {
                using (var ms = new MemoryStream(data))
                {
                    using (var bmp = new Bitmap(ms))
                    {
                        // Each call creates its own detector, so the two tasks never share one.
                        using (var detector = new DbFaceDetector())
                        {
                            var face = detector.DetectSingleWithRotation(bmp);

                            if (face == null)
                                return null;

                            return face;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Environment.Exit(488);
            }
            return null;
        }
    }
}
