using System;

namespace ParserHelper
{
    /// <summary>
    /// Entry point of the parser: recognises the kind of text a reader delivered and parses it.
    /// Known kinds: AAMVA PDF417 text ("@" then the "ANSI " or "AAMVA" header), magnetic-stripe
    /// swipes (AAMVA licence tracks, or a bank card whose track 1 starts with "%B" and digits)
    /// and ICAO 9303 machine-readable zones (TD1, TD2, TD3 and visas, lines separated by CR/LF).
    /// </summary>
    public static class CommonParser
    {
        /// <summary>
        /// Whether failed verifications make a result invalid. When true, a wrong check digit
        /// (MRZ or bank card Luhn digit), a missing mandatory field (document number, last name,
        /// birth date, expiry), an impossible date and an AAMVA header that disagrees with its
        /// data are errors (IsValid false); when false (the default) they are only warnings.
        /// Unreadable or truncated text is always an error; an expired document is neither (the
        /// caller checks expiry). The setting is process-wide.
        /// </summary>
        public static bool StrictVerification { get; set; }

        /// <summary>
        /// Parses the text of one document. Never throws: empty, unknown or truncated text gives
        /// a result with IsValid false and the reason in ValidationErrors; IdentityCardPresenter
        /// is null when nothing could be read, and holds what was read otherwise.
        /// </summary>
        public static ParserResult Parse(string text)
        {
            var session = new ParseSession(StrictVerification);
            string trimmed = (text ?? string.Empty).TrimStart();
            try
            {
                if (trimmed.Length == 0)
                {
                    session.Error(ValidationCodeNumber.EmptyText);
                }
                else if (AamvaBarcodeParser.Recognises(trimmed))
                {
                    AamvaBarcodeParser.Parse(trimmed, session);
                }
                else if (trimmed[0] == '%' || trimmed[0] == ';')
                {
                    MagStripeParser.Parse(trimmed, session);
                }
                else if (MrzParser.Recognises(trimmed))
                {
                    MrzParser.Parse(trimmed, session);
                }
                else
                {
                    session.Error(ValidationCodeNumber.UnknownFormat);
                }
            }
            catch (Exception)
            {
                // Last guard of the never-throws promise: text that the parsers misjudged is
                // reported as unreadable instead of escaping to the reader thread.
                session.Result.IdentityCardPresenter = null;
                session.Error(ValidationCodeNumber.UnknownFormat);
            }
            return session.Result;
        }
    }
}
