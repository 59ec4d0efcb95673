namespace DalviVia.Utils
{
    /// <summary>
    /// What kind of save a file name is made for (Saver.GetFileName). It lies in DalviVia.Utils
    /// rather than DalviVia.Utils.Saving because callers (ScanImagesKeeper) reach it from there.
    /// </summary>
    public enum ESaveState
    {
        /// <summary>
        /// The per-scan image paths: the normal template with the image type in "{0}".
        /// </summary>
        Default,

        /// <summary>
        /// A regular save of a recognized scan; named as Default, so that the name a FileHelper
        /// reports is the file written from the per-scan paths.
        /// </summary>
        Decimal,

        /// <summary>
        /// The front of an unrecognized scan that runs a profile; named as Default.
        /// </summary>
        FrontOnly,

        /// <summary>
        /// An unrecognized scan: "Unrecognized_" and the scan time, with "{0}" for the side
        /// ("" or "_Back") right before the extension.
        /// </summary>
        Unknown
    }
}
