using System;

namespace SolvaRio.ML.Validation.Photo.Exceptions
{
    /// <summary>
    /// Exception when error is occurred during photo validation
    /// </summary>
    public class PhotoEstimationException : Exception
    {
        /// <summary>
        /// Raised for errors that occur during estimation, not during image loading.
        /// </summary>
        public PhotoEstimationException(string message) : base(message) { }
    }
}
