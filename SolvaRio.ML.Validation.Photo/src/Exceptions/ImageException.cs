using System;

namespace SolvaRio.ML.Validation.Photo.Exceptions
{
    /// <summary>
    /// Exception when image loading fails
    /// </summary>
    public class ImageException : Exception
    {
        /// <summary>
        /// Used where a specific reason can be given.
        /// </summary>
        public ImageException(string message) : base(message)
        {
        }
        /// <summary>
        /// Wraps any load or decode failure, keeping the original exception as InnerException.
        /// </summary>
        public ImageException(Exception inner) : base("Image error", inner)
        {
        }
    }
}
