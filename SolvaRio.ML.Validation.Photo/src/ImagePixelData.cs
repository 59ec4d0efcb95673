namespace SolvaRio.ML.Validation.Photo
{
    /// <summary>
    /// Image pixels information
    /// </summary>
    public class ImagePixelData
    {
        /// <summary>
        /// Pixels array
        /// </summary>
        public byte[] PixelData;

        /// <summary>
        /// Image width
        /// </summary>
        public int Width;

        /// <summary>
        /// Image height
        /// </summary>
        public int Height;

        /// <summary>
        /// Image row valid bytes, for some image stride may be more then image width, over bytes value 0
        /// </summary>
        public int Stride;

        
        /// <summary>
        /// Size of the image before the border was added, equal to Width or Height minus
        /// BorderOffset.
        /// </summary>
        public int OriginWidth;
        public int OriginHeight;

        /// <summary>
        /// Total pixels added to each dimension; the image sits BorderOffset / 2 pixels in from the
        /// top-left.
        /// </summary>
        public int BorderOffset;
    }
}
