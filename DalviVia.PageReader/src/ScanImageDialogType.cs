namespace DalviVia.PageReader
{
    /// <summary>
    /// The prompt shown after a scan; the numbers are stored in the ImageDialogType setting.
    /// ValidationSide2 asks for the second side of a document that is being validated.
    /// </summary>
    public enum ScanImageDialogType
    {
        None = 0,
        Auto = 1,
        Manual = 2,
        ValidationSide2 = 3
    }
}
