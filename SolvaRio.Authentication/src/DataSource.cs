namespace SolvaRio.Authentication
{
    /// <summary>
    /// Where a value of the document model was read.
    /// </summary>
    public enum DataSource
    {
        PDF417 = 0,
        MRZ = 1,
        Rfid = 2,
        MagStripe = 3,
        Ocr = 4,
        IROcr = 5,
    }
}
