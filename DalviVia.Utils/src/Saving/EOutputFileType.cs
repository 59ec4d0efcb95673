namespace DalviVia.Utils.Saving
{
    /// <summary>
    /// What a custom-format file name (FileNameFormatter) is made for. The *Image kinds name the
    /// same files as their plain kinds; ImagesByKey names the same files as Document.
    /// </summary>
    public enum EOutputFileType
    {
        /// <summary>
        /// A document image; its image type is the formatter's key.
        /// </summary>
        Document,

        /// <summary>
        /// The face image (image type "Face").
        /// </summary>
        Face,

        /// <summary>
        /// The signature image (image type "Signature").
        /// </summary>
        Signature,

        FaceImage,

        SignatureImage,

        ImagesByKey
    }
}
