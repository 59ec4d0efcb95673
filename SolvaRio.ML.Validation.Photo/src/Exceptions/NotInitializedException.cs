using System;

namespace SolvaRio.ML.Validation.Photo.Exceptions
{
    /// <summary>
    /// Exception when estimator is not initialized
    /// </summary>
    public class NotInitializedException : Exception
    {
        /// <summary>
        /// Extended exception
        /// </summary>
        /// <param name="message">Exception message</param>
        public NotInitializedException(string message) : base(message)
        { }
    }
}
