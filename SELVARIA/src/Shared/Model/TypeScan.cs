namespace SELVARIA.Shared
{
    /// <summary>
    /// What a scan turned out to be. DialogResult marks a scan whose parse failed.
    /// </summary>
    public enum TypeScan
    {
        Unknown,
        DriverLicense,
        Passport,
        CreditCard,
        MRZ,
        MMM,
        Barcode2D,
        PDF417,
        DialogResult,
    }
}
