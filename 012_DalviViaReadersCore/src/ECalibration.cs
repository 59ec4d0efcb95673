namespace DalviVia.Readers.Core
{
    /// <summary>
    /// Default is 0, so an unset value means Default.
    /// </summary>
    public enum ECalibration
    {
        Default,
        VeriDocs,
        DalviViaValidaiton
    }
}
