using System.Collections.Generic;
using System.Linq;

namespace ParserHelper
{
    /// <summary>
    /// What CommonParser.Parse found in one text: the parsed document (null when the text could
    /// not be read as any known format) and the problems found while reading and checking it.
    /// </summary>
    public class ParserResult
    {
        internal ParserResult()
        {
            ValidationCode = new ValidationCode();
            ValidationErrors = new List<ValidationItem>();
            ValidationWarnings = new List<ValidationItem>();
        }

        /// <summary>
        /// The parsed document, or null when nothing could be read.
        /// </summary>
        public IdentityCardPresenter IdentityCardPresenter { get; internal set; }

        /// <summary>
        /// Summary of the checks: IsValid is false when ValidationErrors is not empty, IsWarning
        /// is true when ValidationWarnings is not empty.
        /// </summary>
        public ValidationCode ValidationCode { get; private set; }

        /// <summary>
        /// Problems that make the result invalid, in the order they were found.
        /// </summary>
        public List<ValidationItem> ValidationErrors { get; private set; }

        /// <summary>
        /// Problems that leave the result valid but doubtful, in the order they were found.
        /// </summary>
        public List<ValidationItem> ValidationWarnings { get; private set; }

        /// <summary>
        /// Records a problem once, as an error or as a warning, and updates ValidationCode.
        /// </summary>
        internal void Add(ValidationCodeNumber code, bool isError)
        {
            var list = isError ? ValidationErrors : ValidationWarnings;
            if (!list.Any(x => x.ValidationCodeNumber == code))
            {
                list.Add(new ValidationItem(code));
            }
            ValidationCode.IsValid = ValidationErrors.Count == 0;
            ValidationCode.IsWarning = ValidationWarnings.Count > 0;
        }
    }

    /// <summary>
    /// Overall outcome of the checks of one parse.
    /// </summary>
    public class ValidationCode
    {
        /// <summary>
        /// True when no error was found, false when at least one was; null only before the
        /// parser has checked anything.
        /// </summary>
        public bool? IsValid { get; internal set; }

        /// <summary>
        /// True when at least one warning was found.
        /// </summary>
        public bool IsWarning { get; internal set; }
    }

    /// <summary>
    /// One problem found by the parser.
    /// </summary>
    public class ValidationItem
    {
        internal ValidationItem(ValidationCodeNumber code)
        {
            ValidationCodeNumber = code;
        }

        /// <summary>
        /// Which problem it is; logged by name.
        /// </summary>
        public ValidationCodeNumber ValidationCodeNumber { get; private set; }

        public override string ToString()
        {
            return ValidationCodeNumber.ToString();
        }
    }

    /// <summary>
    /// The problems the parser reports. Numbers are stable: 1x reading, 2x check digits, 3x
    /// content, 4x expiry.
    /// </summary>
    public enum ValidationCodeNumber
    {
        /// <summary>The text is null or blank.</summary>
        EmptyText = 10,
        /// <summary>The text is not AAMVA, a magnetic stripe or an MRZ.</summary>
        UnknownFormat = 11,
        /// <summary>The text ends before the format's required parts (always an error).</summary>
        Truncated = 12,
        /// <summary>The AAMVA header disagrees with the data (entry count, subfile offsets).</summary>
        HeaderMismatch = 13,
        /// <summary>MRZ lines of a length no ICAO format has.</summary>
        InvalidLineLength = 14,

        /// <summary>MRZ check digit of the document number.</summary>
        CheckDigitDocumentNumber = 20,
        /// <summary>MRZ check digit of the date of birth.</summary>
        CheckDigitBirthDate = 21,
        /// <summary>MRZ check digit of the date of expiry.</summary>
        CheckDigitExpirationDate = 22,
        /// <summary>MRZ check digit of the optional data (TD3 personal number).</summary>
        CheckDigitOptionalData = 23,
        /// <summary>MRZ composite check digit.</summary>
        CheckDigitComposite = 24,
        /// <summary>Luhn check digit of a bank card number.</summary>
        CheckDigitCardNumber = 25,

        /// <summary>The document number, the holder's last name, birth date or expiry is missing.</summary>
        MissingMandatoryField = 30,
        /// <summary>A date field holds no valid date.</summary>
        InvalidDate = 31,

        /// <summary>The document has expired (not reported by the parser: expiry is the caller's check).</summary>
        Expired = 40,
    }
}
