namespace DalviVia.Readers.Core
{
    /// <summary>
    /// None is 0, so default(ReaderType) is None.
    /// </summary>
    public enum ReaderType
    {
        None,
        CR100,
        AT9k,
        AT9kMK2,
        AT10k,
        QS1000,
        QS2000,
        CR5400,
        AutoSelectedGemalto,
        Unknown,
        M280,
        M500,
        TT800,
        Regula,
        DalviViaDemoReader
    }
}
