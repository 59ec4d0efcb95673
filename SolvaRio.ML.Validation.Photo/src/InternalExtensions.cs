namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Conversions from the internal Face to the public geometry types.
    /// </summary>
    internal static class InternalExtensions
    {
        /// <summary>
        /// Face bounding box center
        /// </summary>
        /// <param name="face">Face info</param>
        /// <returns></returns>
        internal static Point GetCenter(this Face face)
        {
            // Center of the box, e.g. X = 10 and Width = 40 give X = 30.
            return new Point()
            {
                X = face.X + face.Width / 2f,
                Y = face.Y + face.Height / 2f
            };
        }

        /// <summary>
        /// Face bounding box
        /// </summary>
        /// <param name="face">face info</param>
        /// <returns></returns>
        internal static Rectangle GetRectangle(this Face face)
        {
            // Copies the box as is, in the coordinates of the image the face was found in.
            return new Rectangle
            {
                X = face.X,
                Y = face.Y,
                Height = face.Height,
                Width = face.Width
            };
        }
    }
}
