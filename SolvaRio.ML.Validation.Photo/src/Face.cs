namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Face information
    /// </summary>
    internal class Face
    {
        /// <summary>
        /// Left up corner bounding box for face
        /// </summary>
        public float X;

        /// <summary>
        /// Left up corner bounding box for face
        /// </summary>
        public float Y;

        /// <summary>
        /// Width of face bounding box
        /// </summary>
        public float Width;

        /// <summary>
        /// Height of face bounding box
        /// </summary>
        public float Height;

        /// <summary>
        /// Confidence value
        /// </summary>
        public float Confidence;
    }
}
