namespace SELVARIA.Shared
{
    /// <summary>
    /// Reader kinds. The value is stored as a number (the page-reader setting TypeOfReader). The
    /// reader manager, the reader factory and the main program name the same kinds differently:
    /// page-reader serial numbers are kept as MagneticStripeReader, which the factory creates as
    /// ReaderGemalto and the program casts to IPageReader as Page; Regula is ReaderRegulaA and the
    /// demo reader ReaderDemo.
    /// </summary>
    public enum eReader
    {
        Undefined,
        ReaderGemalto,
        ReaderRegulaA,
        ReaderGemaltoSwipe,
        ReaderDemo,
        ReaderEseekMH500,
        BarcodeScanner,
        RegulaTD101BarcodeScanner,
        DocumentScanner,

        MagneticStripeReader = ReaderGemalto,
        Page = ReaderGemalto,
        Regula = ReaderRegulaA,
        DemoReader = ReaderDemo
    }
}
