/*
 * Runs a fixed cascade of image variants through one Capturer until its FindFace reports a match,
 * stopping at the first success. DetectFace first tries the untouched bitmap. It then rotates that
 * same bitmap 90 degrees in place and walks TryFilters, which tries simple filters, gamma/contrast
 * pairs, mean-smoothed, blurred and median-filtered copies, in that order. Every derived bitmap is
 * created and disposed inside a using block, so only the caller's bitmap outlives a call, and it
 * may come back rotated. Result, Angle and OrientationSuccess forward to the Capturer, so the
 * expected use is: construct, check Initialized, call DetectFace, read those properties, then
 * Dispose.
 */
using System;
using System.Drawing;
using DalviVia.ImageProcessing;
using SolvaRio.ML.Validation.Photo;

namespace FaceDetector
{
    internal class Filtrator : IDisposable
    {
        /// <summary>
        /// Read-only views onto the Capturer's state; nothing is stored in this class, so their
        /// values come entirely from the Capturer after the latest DetectFace.
        /// </summary>
        internal FaceInfo Result => Capturer.Result;
        internal int Angle => Capturer.Angle;
        /// <summary>
        /// Reads and writes straight through to Capturer.FirstMatch, so a caller can change that
        /// flag from outside.
        /// </summary>
        internal bool OrientationSuccess
        {
            get => Capturer.FirstMatch;
            set => Capturer.FirstMatch = value;
        }

        private readonly Capturer Capturer;

        /// <summary>
        /// Set once from Capturer.Init in the constructor; it is a plain field, and nothing here
        /// stops DetectFace from being called when it is false.
        /// </summary>
        internal bool Initialized;

        /// <summary>
        /// Creates the Capturer with the caller's cancellation token; a false result from Init is
        /// not raised as an error here, it only leaves Initialized false.
        /// </summary>
        internal Filtrator(System.Threading.CancellationToken token)
        {
            Capturer = new Capturer(token);
            Initialized = Capturer.Init();
        }

        /// <summary>
        /// Disposes the Capturer this object created and owns, after which the Filtrator should not
        /// be used.
        /// </summary>
        public void Dispose()
        {
            Capturer.Dispose();
        }

        /// <summary>
        /// Returns true as soon as any attempt matches. If the plain attempt fails, img has already
        /// been turned 90 degrees clockwise by the time the filter cascade runs. Every filtered
        /// attempt therefore sees the turned image, and the caller's bitmap stays rotated
        /// afterwards.
        /// </summary>
        internal bool DetectFace(Bitmap img)
        {
            //find face and orientation without any filter
            if (TryFindWithoutFilters(img))
                return true;

            //apply filters
            if (TryFilters(img))
                return true;

            return false;
        }

        /// <summary>
        /// Tries the bitmap as is, passing the extra true argument that only this path uses; on
        /// failure it turns the same bitmap a quarter turn in place, a side effect every caller
        /// inherits.
        /// </summary>
        private bool TryFindWithoutFilters(Bitmap img)
        {
            if (Capturer.FindFace(img, true))
                return true;

            // Rotation happens only on failure and changes the passed bitmap itself rather than a
            // copy, so later attempts on this object run on the rotated pixels.
            img.RotateFlip(RotateFlipType.Rotate90FlipNone);
            return false;
        }

        /// <summary>
        /// Order matters because the first match wins: single filters, then gamma/contrast pairs,
        /// mean-smoothed variants, blur pairs, two plain Gaussian blurs, and finally the median
        /// filter. Each stage returns false only after all of its own variants fail.
        /// </summary>
        private bool TryFilters(Bitmap img)
        {
            if (Filters(img))
                return true;

            if (Combined(img))
                return true;

            if (MeanCombined(img))
                return true;

            if (BlurCombined(img))
                return true;

            // One GaussBlur built from the already rotated img serves both Process calls below;
            // each call yields a new bitmap that its using block owns and disposes.
            var gauss = new GaussBlur(img);

            using (var blurImg = gauss.Process(2))
            {
                // blurImg already carries the first rotation, so if this plain attempt fails it
                // turns another 90 degrees, and Filters and Combined then see it at 180 degrees
                // from the original orientation.
                if (TryFindWithoutFilters(blurImg))
                    return true;

                if (Filters(blurImg))
                    return true;

                if (Combined(blurImg))
                    return true;
            }

            // The Process(4) pass repeats the plain-then-rotate step but skips Combined, so its
            // Filters attempt also runs at 180 degrees from the original.
            using (var blurImg = gauss.Process(4))
            {
                if (TryFindWithoutFilters(blurImg))
                    return true;

                if (Filters(blurImg))
                    return true;
            }

            // The median stage is the last resort; if it fails too, DetectFace reports no face.
            if (MedianFilter(img))
                return true;

            return false;
        }

        /// <summary>
        /// Tries 4 grayscale modes, 6 contrast levels, 6 gamma values, 2 inversions and 2 colour
        /// multipliers, each on its own copy of img. That is up to 20 FindFace calls, returning at
        /// the first match.
        /// </summary>
        private bool Filters(Bitmap img)
        {
            if (GrayScale(img))
                return true;

            if (Contrast(img))
                return true;
            
            if (Gamma(img))
                return true;

            if (Invert(img))
                return true;

            if (ColorMultiplier(img))
                return true;

            return false;
        }

        private bool GrayScale(Bitmap img)
        {
            // Luminance is tried first and Value last; Luma is the one eGrayScale mode this class
            // never uses.
            using (var grayImg = GrayScaler.GrayScale(img, eGrayScale.Luminance))
            {
                if (Capturer.FindFace(grayImg))
                    return true;
            }

            using (var grayImg = GrayScaler.GrayScale(img, eGrayScale.Intensity))
            {
                if (Capturer.FindFace(grayImg))
                    return true;
            }

            using (var grayImg = GrayScaler.GrayScale(img, eGrayScale.Luster))
            {
                if (Capturer.FindFace(grayImg))
                    return true;
            }

            using (var grayImg = GrayScaler.GrayScale(img, eGrayScale.Value))
            {
                if (Capturer.FindFace(grayImg))
                    return true;
            }

            return false;
        }

        private bool Invert(Bitmap img)
        {
            // Solarise with three equal arguments of 100 is tried before full inversion; each
            // result is a fresh bitmap disposed right after its single attempt.
            using (var invertImg = Inverter.Solarise(img, 100,100,100))
            {
                if (Capturer.FindFace(invertImg))
                    return true;
            }

            using (var invertImg = Inverter.Invert(img))
            {
                if (Capturer.FindFace(invertImg))
                    return true;
            }

            return false;
        }

        private bool Contrast(Bitmap img)
        {
            // Contrast levels rise from 10 to 80; the loop returns on the first level that yields
            // a match, so higher levels run only when lower ones fail.
            int[] contrasts = new int[]{ 10, 20, 30, 40, 60, 80};

            foreach (var c in contrasts)
            {
                using (var image = ColorCorrection.Contrast(img, c))
                {
                    if (Capturer.FindFace(image))
                        return true;
                }
            }

            return false;
        }

        private bool Gamma(Bitmap img)
        {
            // Values below 1 come before values above 1, in increasing order, so 0.3 is the first
            // gamma attempted and 1.8 the last.
            float[] gammaValues = new float[] {0.3f, 0.5f, 0.7f, 1.3f, 1.5f, 1.8f};

            foreach (var value in gammaValues)
            {
                using (var gImage = ColorCorrection.Gamma(img, value))
                {
                    if (Capturer.FindFace(gImage))
                        return true;
                }
            }

            return false;
        }

        private bool ColorMultiplier(Bitmap img)
        {
            // Only two fixed multiplier triples are tried, the smaller values first.
            using (var colImg = ColorCorrection.ColorMultiplier(img, 3, 2f, 1f))
            {
                if (Capturer.FindFace(colImg))
                    return true;
            }

            using (var colImg = ColorCorrection.ColorMultiplier(img, 4, 3, 2f))
            {
                if (Capturer.FindFace(colImg))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tries nine gamma/contrast pairs, some in both orders, such as gamma 1.2 then contrast 40
        /// and contrast 40 then gamma 1.2. The inner bitmap is built from the outer one, so the
        /// outer using must stay open until the inner attempt finishes.
        /// </summary>
        private bool Combined(Bitmap img)
        {
            using (var gamImg = ColorCorrection.Gamma(img, 1.2f))
            {
                using (var combinedImg = ColorCorrection.Contrast(gamImg, 40))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var gamImg = ColorCorrection.Gamma(img, 1.2f))
            {
                using (var combinedImg = ColorCorrection.Contrast(gamImg, 20))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var conImg = ColorCorrection.Contrast(img, 40))
            {
                using (var combinedImg = ColorCorrection.Gamma(conImg, 1.2f))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var conImg = ColorCorrection.Contrast(img, 20))
            {
                using (var combinedImg = ColorCorrection.Gamma(conImg, 1.2f))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var gamImg = ColorCorrection.Gamma(img, 1.4f))
            {
                using (var combinedImg = ColorCorrection.Contrast(gamImg, 10))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var conImg = ColorCorrection.Contrast(img, 10))
            {
                using (var combinedImg = ColorCorrection.Gamma(conImg, 1.4f))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var gamImg = ColorCorrection.Gamma(img, 1.6f))
            {
                using (var combinedImg = ColorCorrection.Contrast(gamImg, 40))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var gamImg = ColorCorrection.Gamma(img, 1.6f))
            {
                using (var combinedImg = ColorCorrection.Contrast(gamImg, 20))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            // The only gamma below 1 in this stage, tried last.
            using (var gamImg = ColorCorrection.Gamma(img, 0.6f))
            {
                using (var combinedImg = ColorCorrection.Contrast(gamImg, 20))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            return false;
        }

        private bool MeanCombined(Bitmap img)
        {
            // Each FastMean argument (4, 8, 16) gets four attempts on the smoothed copy: plain,
            // contrast 20, gamma 1.2 then contrast 20, and contrast 40. filtImg stays alive across
            // all four, so it is computed only once per argument.
            using (var filtImg = DalviVia.ImageProcessing.Filters.FastMean(img, 4))
            {
                if (Capturer.FindFace(filtImg))
                    return true;

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 20))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }

                using (var gamImg = ColorCorrection.Gamma(filtImg, 1.2f))
                {
                    using (var combinedImg = ColorCorrection.Contrast(gamImg, 20))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }
                }

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 40))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var filtImg = DalviVia.ImageProcessing.Filters.FastMean(img, 8))
            {
                if (Capturer.FindFace(filtImg))
                    return true;

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 20))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }

                using (var gamImg = ColorCorrection.Gamma(filtImg, 1.2f))
                {
                    using (var combinedImg = ColorCorrection.Contrast(gamImg, 20))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }
                }

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 40))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            using (var filtImg = DalviVia.ImageProcessing.Filters.FastMean(img, 16))
            {
                if (Capturer.FindFace(filtImg))
                    return true;

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 20))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }

                using (var gamImg = ColorCorrection.Gamma(filtImg, 1.2f))
                {
                    using (var combinedImg = ColorCorrection.Contrast(gamImg, 20))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }
                }

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 40))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gamma runs before the blur and contrast after it. The GaussBlur is built from gamImg, so
        /// it is only used inside gamImg's using block. Gamma 1.2 gets contrasts 20, 40 and 60;
        /// gamma 1.4 gets only 40 and 60.
        /// </summary>
        private bool BlurCombined(Bitmap img)
        {
            using (var gamImg = ColorCorrection.Gamma(img, 1.2f))
            {
                GaussBlur gaussBlur = new GaussBlur(gamImg);

                using (var blurImg = gaussBlur.Process(3))
                {
                    using (var combinedImg = ColorCorrection.Contrast(blurImg, 20))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }

                    using (var combinedImg = ColorCorrection.Contrast(blurImg, 40))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }

                    using (var combinedImg = ColorCorrection.Contrast(blurImg, 60))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }
                }
            }

            using (var gamImg = ColorCorrection.Gamma(img, 1.4f))
            {
                GaussBlur gaussBlur = new GaussBlur(gamImg);

                using (var blurImg = gaussBlur.Process(3))
                {
                    using (var combinedImg = ColorCorrection.Contrast(blurImg, 40))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }

                    using (var combinedImg = ColorCorrection.Contrast(blurImg, 60))
                    {
                        if (Capturer.FindFace(combinedImg))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the other smoothing stages, the median-filtered image itself is never tried
        /// alone; only its contrast 20, 40 and 60 versions and a further FastMean with argument 3
        /// are tried.
        /// </summary>
        private bool MedianFilter(Bitmap img)
        {
            using (var filtImg = DalviVia.ImageProcessing.Filters.MedianFilter(img, 4, 0, false))
            {
                using (var combinedImg = ColorCorrection.Contrast(filtImg, 20))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 40))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }

                using (var combinedImg = ColorCorrection.Contrast(filtImg, 60))
                {
                    if (Capturer.FindFace(combinedImg))
                        return true;
                }

                using (var addFiltImg = DalviVia.ImageProcessing.Filters.FastMean(filtImg, 3))
                {
                    if (Capturer.FindFace(addFiltImg))
                        return true;
                }
            }

            return false;
        }
    }
}
