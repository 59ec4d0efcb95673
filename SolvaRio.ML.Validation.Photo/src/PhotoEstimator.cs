using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using OpenCvSharp;
using SolvaRio.ML.Validation.Photo.Exceptions;

namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Photo estimator that finds the most confident face with OpenCV's frontal-face Haar cascade
    /// (through OpenCvSharp), read from the data folder given to the constructor.
    /// </summary>
    public class PhotoEstimator : IPhotoEstimator
    {
        /// <summary>
        /// The cascade file looked for in the data folder (from OpenCV's haarcascades).
        /// </summary>
        public const string CascadeFileName = "haarcascade_frontalface_default.xml";

        /// <summary>
        /// Larger images are scaled down to this longest side before the search, which keeps it
        /// fast; the boxes are scaled back.
        /// </summary>
        private const int MaxSearchSide = 1024;

        private readonly string dataDir;
        private CascadeClassifier cascade;

        /// <summary>
        /// Estimator with its face-model data in dataDir; nothing is read before Initialize.
        /// </summary>
        /// <param name="dataDir">Folder holding the frontal-face cascade</param>
        public PhotoEstimator(string dataDir)
        {
            this.dataDir = dataDir;
        }

        /// <inheritdoc />
        public int ImageBorderOffset { get; set; }

        /// <summary>
        /// Loads the cascade; throws PhotoEstimationException when the data folder lacks it.
        /// </summary>
        public void Initialize()
        {
            string path = Path.Combine(this.dataDir, CascadeFileName);
            if (!File.Exists(path))
            {
                throw new PhotoEstimationException("Face model data not found: " + path);
            }
            this.cascade?.Dispose();
            this.cascade = new CascadeClassifier(path);
        }

        /// <inheritdoc />
        public Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            return Task.Run(() => this.Initialize(), cancellationToken);
        }

        /// <summary>
        /// The most confident face, or a FaceInfo with IsSuccess false when there is none.
        /// </summary>
        public FaceInfo GetFaceInfo(byte[] imageByte)
        {
            return this.Estimate(imageByte).FaceInfo;
        }

        /// <inheritdoc />
        public PhotoEstimationResult Estimate(string base64)
        {
            return this.Estimate(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// Finds the most confident face of an encoded image. The box is in pixels of the image
        /// as given (the border is taken off again) and the confidence lies in 0..1.
        /// </summary>
        public PhotoEstimationResult Estimate(byte[] imageByte)
        {
            return this.Estimate(ImageUtils.GetPixelData(imageByte, this.ImageBorderOffset));
        }

        /// <inheritdoc />
        public PhotoEstimationResult Estimate(Bitmap bitmap)
        {
            return this.Estimate(ImageUtils.GetPixelData(bitmap, this.ImageBorderOffset));
        }

        /// <inheritdoc />
        public Task<PhotoEstimationResult> EstimateAsync(string base64, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => this.Estimate(base64), cancellationToken);
        }

        /// <inheritdoc />
        public Task<PhotoEstimationResult> EstimateAsync(byte[] imageByte, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => this.Estimate(imageByte), cancellationToken);
        }

        /// <inheritdoc />
        public Task<PhotoEstimationResult> EstimateAsync(Bitmap bitmap, CancellationToken cancellationToken = default)
        {
            return Task.Run(() => this.Estimate(bitmap), cancellationToken);
        }

        /// <inheritdoc />
        public bool TryEstimate(string base64, out PhotoEstimationResult result)
        {
            return this.TryEstimate(() => this.Estimate(base64), out result);
        }

        /// <inheritdoc />
        public bool TryEstimate(byte[] imageByte, out PhotoEstimationResult result)
        {
            return this.TryEstimate(() => this.Estimate(imageByte), out result);
        }

        /// <inheritdoc />
        public bool TryEstimate(Bitmap bitmap, out PhotoEstimationResult result)
        {
            return this.TryEstimate(() => this.Estimate(bitmap), out result);
        }

        /// <summary>
        /// Releases the cascade; Initialize loads it again.
        /// </summary>
        public void Dispose()
        {
            this.cascade?.Dispose();
            this.cascade = null;
        }

        private bool TryEstimate(Func<PhotoEstimationResult> estimate, out PhotoEstimationResult result)
        {
            try
            {
                result = estimate();
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Runs the cascade on the grey, histogram-equalised pixels. The face's confidence is the
        /// logistic of the cascade's last-stage weight.
        /// </summary>
        private PhotoEstimationResult Estimate(ImagePixelData data)
        {
            if (this.cascade == null)
            {
                throw new NotInitializedException("Initialize the estimator first");
            }

            var faceInfo = new FaceInfo
            {
                OriginImageInfo = new ImageInfo { Width = data.OriginWidth, Height = data.OriginHeight }
            };

            using (var gray = ToGray(data))
            {
                double scale = Math.Min(1.0, (double)MaxSearchSide / Math.Max(gray.Width, gray.Height));
                if (scale < 1.0)
                {
                    Cv2.Resize(gray, gray, new OpenCvSharp.Size(0, 0), scale, scale, InterpolationFlags.Area);
                }
                Cv2.EqualizeHist(gray, gray);

                Rect[] faces = this.cascade.DetectMultiScale(gray, out int[] rejectLevels, out double[] levelWeights,
                    1.1, 3, HaarDetectionTypes.ScaleImage, new OpenCvSharp.Size(24, 24), null, true);

                int best = -1;
                for (int i = 0; i < faces.Length; i++)
                {
                    if (best < 0 || levelWeights[i] > levelWeights[best])
                    {
                        best = i;
                    }
                }

                if (best >= 0)
                {
                    float offset = data.BorderOffset / 2;
                    var face = new Face
                    {
                        X = (float)(faces[best].X / scale) - offset,
                        Y = (float)(faces[best].Y / scale) - offset,
                        Width = (float)(faces[best].Width / scale),
                        Height = (float)(faces[best].Height / scale),
                        Confidence = (float)(1 / (1 + Math.Exp(-levelWeights[best])))
                    };
                    faceInfo.Rectangle = face.GetRectangle();
                    faceInfo.Center = face.GetCenter();
                    faceInfo.Confidence = face.Confidence;
                    faceInfo.IsSuccess = true;
                }
            }

            return new PhotoEstimationResult { FaceInfo = faceInfo, IsSuccess = faceInfo.IsSuccess };
        }

        /// <summary>
        /// Grey copy of the raw pixels, which come as 8, 24 or 32 bits per pixel in BGR(A) order.
        /// </summary>
        private static Mat ToGray(ImagePixelData data)
        {
            int channels = data.Stride / Math.Max(data.Width, 1);
            var gray = new Mat();
            using (var pixels = Mat.FromPixelData(data.Height, data.Width, MatType.CV_8UC(Math.Max(channels, 1)), data.PixelData, data.Stride))
            {
                switch (channels)
                {
                    case 1:
                        pixels.CopyTo(gray);
                        break;
                    case 3:
                        Cv2.CvtColor(pixels, gray, ColorConversionCodes.BGR2GRAY);
                        break;
                    case 4:
                        Cv2.CvtColor(pixels, gray, ColorConversionCodes.BGRA2GRAY);
                        break;
                    default:
                        gray.Dispose();
                        throw new ImageException("Unsupported pixel format: " + channels + " bytes per pixel");
                }
            }
            return gray;
        }
    }
}
