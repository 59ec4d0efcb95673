namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Rectangle information
    /// </summary>
    public class Rectangle
    {
        /// <summary>
        /// Width
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Top left corner X
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Top left corner Y
        /// </summary>
        public float Y { get; set; }

        /// <summary>
        /// Empty constructor for object initialisers; all fields start at 0.
        /// </summary>
        public Rectangle() { }

        /// <summary>
        /// Arguments come in X, Y, Width, Height order, while the properties are declared width
        /// first.
        /// </summary>
        public Rectangle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
