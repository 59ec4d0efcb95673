namespace SELVARIA.Shared
{
    /// <summary>
    /// A scan that no reader could recognise; it parses into an empty card of type Unknown.
    /// </summary>
    public class UnrecognizedResult : IcardReaderResult
    {
        public string RawResult => string.Empty;

        public Card Parse()
        {
            var card = Card.NewNullSafeCard();
            card.DataType = TypeScan.Unknown;
            return card;
        }
    }
}
