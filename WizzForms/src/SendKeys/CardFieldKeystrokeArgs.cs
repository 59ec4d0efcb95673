using SELVARIA.Shared;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The arguments of one scan: the parsed card and the raw text it was parsed from.
    /// </summary>
    public class CardFieldKeystrokeArgs : KeystrokeArgs
    {
        public CardFieldKeystrokeArgs(Card card)
            : this(card, null)
        {
        }

        public CardFieldKeystrokeArgs(Card card, string rawData)
        {
            Card = card;
            RawData = rawData;
        }

        /// <summary>
        /// The card the card fields are read from; may be null.
        /// </summary>
        public Card Card { get; private set; }

        /// <summary>
        /// The raw scan text that the pass-through keystroke types; may be null.
        /// </summary>
        public string RawData { get; private set; }
    }
}
