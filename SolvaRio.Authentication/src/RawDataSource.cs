namespace SolvaRio.Authentication
{
    /// <summary>
    /// Kinds of raw reader output sent with a scan (ScanResult.RawItems).
    /// </summary>
    public enum RawDataSource
    {
        Pdf417 = 0,
        Mrz = 1,

        /// <summary>
        /// The chip's data as JSON.
        /// </summary>
        Rfid = 2,
        OCR = 3,
        Barcode = 4,
    }
}
