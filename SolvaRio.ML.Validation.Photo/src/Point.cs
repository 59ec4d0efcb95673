namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Point information
    /// </summary>
    public class Point
    {
        /// <summary>
        /// X coordinate, in pixels
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Y coordinate, in pixels
        /// </summary>
        public float Y { get; set; }
    }
}
