namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Width and height of the image the face was found in, in pixels.
    /// </summary>
    public class ImageInfo
    {
        /// <summary>
        /// Image width
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Image height
        /// </summary>
        public int Height { get; set; }
    }
}
