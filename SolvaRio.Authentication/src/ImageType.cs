namespace SolvaRio.Authentication
{
    /// <summary>
    /// Kinds of image sent to and returned by the engine, by the engine's own names. The values
    /// travel over the pipe (as names when they are dictionary keys), so they never change.
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// No document was found; the engine sends only an OCR image.
        /// </summary>
        Unknown = 0,
        ColorFront = 1,
        ColorBack = 2,
        UVFront = 3,
        UVBack = 4,
        IRFront = 5,
        IRBack = 6,
        Face = 7,
        Signature = 8,
        Custom = 9,
        DocumentFace = 10,
        CameraFace = 11,
        RfidFace = 12,
        RealId = 13,
        Donor = 14,

        /// <summary>
        /// The image of the PDF417 barcode.
        /// </summary>
        PDF = 15,

        /// <summary>
        /// The raw image of a 2D barcode.
        /// </summary>
        Raw2D = 16,

        /// <summary>
        /// The face the engine cut out of the processed document.
        /// </summary>
        FacePhoto = 17,

        /// <summary>
        /// The colour image a cross-match is shown on.
        /// </summary>
        Color = 18,
    }
}
