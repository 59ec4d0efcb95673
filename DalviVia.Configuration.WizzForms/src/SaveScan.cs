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
        OCR = 5,

        // The names the scan processor and the page-reader settings dialog use.
        Pdf417 = PDF417,
        Mrz = MRZ,
        MrzAndPdf147 = MRZandPDF417,
        Pdf417AndMrz = PDF417AndMRZ,
        PDF417andMRZ = PDF417AndMRZ,
        ImagesOnly = Image,
        ImageOnly = Image
    }
}
