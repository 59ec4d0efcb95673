namespace DalviVia.EseekImageScanner
{
    /// <summary>
    /// An image captured by the E-Seek M280 (the bytes of an image file as the helper host sent
    /// them). The reader manager builds it from the host's CaptureImage message; the main program
    /// saves it as a face image or shows it in the credit-card window.
    /// </summary>
    public class EseekCardReaderResult
    {
        private readonly byte[] _data;

        /// <summary>
        /// Wraps the captured image bytes as they are.
        /// </summary>
        public EseekCardReaderResult(byte[] data)
        {
            _data = data;
        }

        /// <summary>
        /// The captured image: the encoded bytes of an image file (JPEG, PNG, BMP ...).
        /// </summary>
        public byte[] GetImage()
        {
            return _data;
        }
    }
}
