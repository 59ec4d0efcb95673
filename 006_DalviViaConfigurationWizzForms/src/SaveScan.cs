namespace DalviVia.Configuration.WizzForms
{
    /// <summary>
    /// Numeric values are not in declaration order, so values stored or compared as numbers must
    /// use these exact numbers.
    /// </summary>
    public enum SaveScan
    {
        PDF417 = 0,
        MRZ = 2,
        MRZandPDF417 = 1,
        PDF417AndMRZ = 4,
        Image = 3,
        OCR = 5
    }
}
