namespace SELVARIA.Shared
{
    /// <summary>
    /// A result handed on by a plug-in reader: its raw text and the card it parses into (null when
    /// nothing usable was read).
    /// </summary>
    public interface IcardReaderResult
    {
        string RawResult { get; }

        Card Parse();
    }
}
