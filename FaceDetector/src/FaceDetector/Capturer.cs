/*
 * Searches a bitmap for a face with a photo estimator, optionally trying it at 0, 90, 180 and 270
 * degrees, and records the accepted face and its angle in Result and Angle. Init must succeed
 * first so that the estimator is initialized and the four angle slots exist. FindFace fills the
 * slots, and CheckFace then picks the most confident one unless FirstMatch asks for the first
 * acceptable hit. The token given at construction is checked before each angle.
 */
using SolvaRio.ML.Validation.Photo;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.IO;

namespace FaceDetector
{
    public class Capturer : IDisposable
    {
        /// <summary>
        /// Maps a rotation angle to the face found at it, or to null if no face passed the checks
        /// at that angle.
        /// </summary>
        private Dictionary<int, FaceInfo> candidates;
        private readonly PhotoEstimator detector;
        private readonly CancellationToken cancelToken;

        internal FaceInfo Result { get; private set; }

        internal int Angle { get; private set; }

        internal bool FirstMatch = false;

        public Capturer(CancellationToken token)
        {
            this.cancelToken = token;
            this.candidates = new Dictionary<int, FaceInfo>(4);
            this.detector = new PhotoEstimator(@"./FaceDetectorData");
        }

        public bool Init()
        {
            try
            {
                this.RefreshCandidates();
                this.detector.Initialize();
                return true;
            }
            catch (Exception) { return false; }
        }

        public void Dispose()
        {
            this.candidates.Clear();
            this.detector.Dispose();
        }

        #region Private methods
        private void RefreshCandidates()
        {
            this.candidates[0] = null;
            this.candidates[90] = null;
            this.candidates[180] = null;
            this.candidates[270] = null;
        }

        internal bool FindFace(Bitmap img, bool rotate = false)
        {
            for (int i = 0; i < 360; i += 90)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    // On cancellation the method reports a failed face but still returns true, so
                    // callers must check Result.IsSuccess rather than the return value alone.
                    Result = new FaceInfo(){Confidence = 0, IsSuccess = false };

                    return true;
                }

                if (i != 0)
                {
                    if (!rotate)
                    {
                        break;
                    }

                    // RotateFlip turns the caller's bitmap clockwise in place by another 90
                    // degrees on each pass. At step i the image sits i degrees from the original,
                    // and it stays rotated after the method returns.
                    img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                var width = img.Width;
                var heigth = img.Height;

                using (MemoryStream ms = new MemoryStream())
                {
                    // The current orientation is re-encoded as JPEG because the estimator takes
                    // encoded bytes.
                    img.Save(ms, ImageFormat.Jpeg);

                    try
                    {
                        var result = this.detector.Estimate(ms.ToArray());
                        if (result == null)
                        {
                            continue;
                        }

                        if (!result.IsSuccess)
                        {
                            continue;
                        }

                        var height = result.FaceInfo.Rectangle.Height;
                        var widht = result.FaceInfo.Rectangle.Width;
                        // Rejects boxes too wide or too tall to be a face. With a height of 100, a
                        // width above 120 or below about 59 (100 / 1.7) is skipped.
                        if (widht > 1.2 * height || widht * 1.7 < height)
                        {
                            continue;
                        }
                        var widthRatio = widht / width;
                        var heightRatio = height / heigth;
                        // The box must also cover a plausible share of the image: between 10 and
                        // 40 percent of its width and between 13 and 60 percent of its height.
                        if (widthRatio > 0.1 && widthRatio < 0.4 && heightRatio > 0.13 && heightRatio < 0.6)
                        {
                            if (this.FirstMatch)
                            {
                                this.Result = result.FaceInfo;
                                this.Angle = i;
                                return true;
                            }
                            this.candidates[i] = result.FaceInfo;

                            // A near-certain match ends the search without trying the remaining
                            // angles.
                            if (result.FaceInfo.Confidence > 0.9999)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // An estimator failure at one angle only skips that angle.
                        continue;
                    }
                }
            }

            if (!this.FirstMatch)
            {
                return this.CheckFace();
            }
            return false;
        }

        internal bool CheckFace()
        {
            // Sorting ascending by confidence and taking the last item yields the most confident
            // face. On a tie, the face later in dictionary order wins.
            var face = this.candidates.Values.Where(x => x != null).OrderBy(x => x.Confidence).LastOrDefault();
            if (face == null)
            {
                // With no candidate, the four slots are reset to null for the next search.
                this.RefreshCandidates();
                return false;
            }

            // The angle is recovered by comparing references against the stored values.
            foreach (var item in this.candidates)
            {
                if (item.Value == face)
                {
                    Angle = item.Key;
                }
            }

            this.Result = face;
            return true;
        }

        #endregion
    }
}
