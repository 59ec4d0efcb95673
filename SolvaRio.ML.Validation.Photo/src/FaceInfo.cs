namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Face information
    /// </summary>
    public class FaceInfo
    {
        /// <summary>
        /// Image information 
        /// </summary>
        public ImageInfo OriginImageInfo { get; set; }

        /// <summary>
        /// Face bounding box 
        /// </summary>
        public Rectangle Rectangle { get; set; }

        /// <summary>
        /// Face bounding box center
        /// </summary>
        public Point Center { get; set; }

        /// <summary>
        /// Prediction confidence 
        /// </summary>
        public float Confidence { get; set; }

        /// <summary>
        /// Face detect status
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
