using System;

namespace SELVARIA.Shared
{
    /// <summary>
    /// Thrown by a reader result when recognition gave no usable data.
    /// </summary>
    public class OcrException : Exception
    {
        public OcrException() : base("The document could not be recognized.")
        {
        }
    }
}
