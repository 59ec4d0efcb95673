using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Methods for photo estimation
    /// </summary>
    public interface IPhotoEstimator : IDisposable
    {
        /// <summary>
        /// Initialize estimator. Use before all other methods
        /// </summary>
        void Initialize();

        /// <summary>
        /// Add border on picture for better association
        /// </summary>
        int ImageBorderOffset { get; set; }

        /// <summary>
        /// Get face information from image
        /// </summary>
        /// <param name="imageByte">Binary format image</param>
        /// <returns>Face information</returns>
        FaceInfo GetFaceInfo(byte[] imageByte);
         
        /// <summary>
        /// Photo estimation
        /// </summary>
        /// <param name="base64">base64 representation of image string</param>
        /// <returns>Photo estimation result</returns>
        PhotoEstimationResult Estimate(string base64);

        /// <summary>
        /// Photo estimation
        /// </summary>
        /// <param name="imageByte">Binary representation of image data</param>
        /// <returns>Photo estimation result</returns>
        PhotoEstimationResult Estimate(byte[] imageByte);

        /// <summary>
        /// Photo estimation
        /// </summary>
        /// <param name="bitmap">image as bitmap</param>
        /// <returns>Photo estimation result</returns>
        PhotoEstimationResult Estimate(Bitmap bitmap);

        /// <summary>
        ///  Initialize estimator. Use before all other methods
        /// </summary>
        /// <param name="cancellationToken">Cancellation token for cancel processing</param>
        /// <returns>Task for all other methods</returns>
        Task InitializeAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Photo estimation asynchronous
        /// </summary>
        /// <param name="base64">base64 representation of image string</param>
        /// <param name="cancellationToken">Cancellation token for cancel processing</param>
        /// <returns></returns>
        Task<PhotoEstimationResult> EstimateAsync(string base64, CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous photo estimation
        /// </summary>
        /// <param name="imageByte">Binary representation of image data</param>
        /// <param name="cancellationToken">Cancellation token for cancel processing</param>
        /// <returns></returns>
        Task<PhotoEstimationResult> EstimateAsync(byte[] imageByte, CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous photo estimation
        /// </summary>
        /// <param name="bitmap">image as bitmap</param>
        /// <param name="cancellationToken">Cancellation token for cancel processing</param>
        /// <returns></returns>
        Task<PhotoEstimationResult> EstimateAsync(Bitmap bitmap, CancellationToken cancellationToken = default);

        /// <summary>
        /// Photo estimation 
        /// </summary>
        /// <param name="base64">base64 representation of image string</param>
        /// <param name="result">Estimation result object</param>
        /// <returns>True - succeeded, False - was occurred error</returns>
        bool TryEstimate(string base64, out PhotoEstimationResult result);

        /// <summary>
        /// Photo estimation 
        /// </summary>
        /// <param name="imageByte">Binary representation of image data</param>
        /// <param name="result">Estimation result object</param>
        /// <returns>True - succeeded, False - was occurred error</returns>
        bool TryEstimate(byte[] imageByte, out PhotoEstimationResult result);

        /// <summary>
        /// Photo estimation 
        /// </summary>
        /// <param name="bitmap">image as bitmap</param>
        /// <param name="result">Estimation result object</param>
        /// <returns>True - succeeded, False - was occurred error</returns>
        bool TryEstimate(Bitmap bitmap, out PhotoEstimationResult result);
    }
}
