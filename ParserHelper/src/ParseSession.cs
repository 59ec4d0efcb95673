using System;
using System.Globalization;
using System.Linq;

namespace ParserHelper
{
    /// <summary>
    /// One parse in progress: the card being filled, the result being built, and the rules that
    /// every format shares (how problems are graded, dates, names, colour codes).
    /// </summary>
    internal class ParseSession
    {
        internal ParseSession(bool strict)
        {
            Strict = strict;
            Result = new ParserResult();
            Card = new IdentityCardPresenter();
        }

        internal bool Strict { get; private set; }

        internal ParserResult Result { get; private set; }

        internal IdentityCardPresenter Card { get; private set; }

        /// <summary>A problem that always makes the result invalid.</summary>
        internal void Error(ValidationCodeNumber code)
        {
            Result.Add(code, true);
        }

        /// <summary>A failed verification: an error in strict mode, a warning otherwise.</summary>
        internal void Verification(ValidationCodeNumber code)
        {
            Result.Add(code, Strict);
        }

        /// <summary>Keeps a raw value under its descriptive key; the first value of a key wins.</summary>
        internal void Keep(string key, string value)
        {
            if (!string.IsNullOrEmpty(value) && !Card.ParsedFields.ContainsKey(key))
            {
                Card.ParsedFields[key] = value;
            }
        }

        /// <summary>
        /// Ends a parse that produced a card: checks the mandatory fields (number, last name, and
        /// where the format has them birth date and expiry) and hands the card to the result.
        /// Expiry is the caller's check, not a problem of the parse.
        /// </summary>
        internal ParserResult Finish(bool birthDateRequired, bool expiryRequired)
        {
            if (string.IsNullOrEmpty(Card.LicenseNumber) || string.IsNullOrEmpty(Card.LastName)
                || (birthDateRequired && Card.Birthdate == null) || (expiryRequired && Card.ExpirationDate == null))
            {
                Verification(ValidationCodeNumber.MissingMandatoryField);
            }
            if (string.IsNullOrEmpty(Card.FullName))
            {
                Card.FullName = Join(" ", Card.FirstName, Card.MiddleName, Card.LastName);
            }
            Result.IdentityCardPresenter = Card;
            Result.ValidationCode.IsValid = Result.ValidationErrors.Count == 0;
            return Result;
        }

        /// <summary>
        /// Reads a date given in the digits of format ("yyyyMMdd", "MMddyyyy", "yyMMdd"); for a
        /// two-digit year, a birth date is the latest such date not after today, and an expiry
        /// lies at most 50 years ahead. A present but impossible date reports InvalidDate and
        /// gives null; absent text gives null silently.
        /// </summary>
        internal DateTime? Date(string text, string format, bool expiry)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            DateTime date;
            if (text.Length == format.Length && text.All(char.IsDigit)
                && DateTime.TryParseExact(format == "yyMMdd" ? "20" + text : text, format == "yyMMdd" ? "yyyyMMdd" : format,
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                if (format == "yyMMdd" && (expiry ? date.Year > DateTime.Today.Year + 50 : date > DateTime.Today))
                {
                    date = date.AddYears(-100);
                }
                return date;
            }
            Verification(ValidationCodeNumber.InvalidDate);
            return null;
        }

        /// <summary>
        /// Sets the last name and splits the given names: the first one is the first name, the
        /// rest (separated by spaces, commas or '$') the middle name. "NONE" and "UNAVL", which
        /// AAMVA uses for an absent name, count as empty.
        /// </summary>
        internal void SetNames(string last, string given)
        {
            Card.LastName = NameOrNull(last) ?? Card.LastName;
            var parts = Words(given);
            if (parts.Length > 0)
            {
                Card.FirstName = parts[0];
                Card.MiddleName = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : null;
            }
        }

        /// <summary>Splits a name into words on spaces, commas and '$', dropping absent-name markers.</summary>
        internal static string[] Words(string name)
        {
            return (name ?? string.Empty).Split(new[] { ' ', ',', '$' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(x => NameOrNull(x) != null).ToArray();
        }

        /// <summary>The trimmed name, or null for empty, "NONE" and "UNAVL".</summary>
        internal static string NameOrNull(string name)
        {
            string trimmed = (name ?? string.Empty).Trim();
            string upper = trimmed.ToUpperInvariant();
            return trimmed.Length == 0 || upper == "NONE" || upper == "UNAVL" ? null : trimmed;
        }

        /// <summary>"Male" or "Female" from AAMVA ("1", "2", "M", "F") or ICAO ("M", "F") codes; other text as read.</summary>
        internal static string Gender(string code)
        {
            string c = (code ?? string.Empty).Trim().ToUpperInvariant();
            return c == "1" || c == "M" ? "Male" : c == "2" || c == "F" ? "Female" : NullIfEmpty(c);
        }

        /// <summary>The AAMVA (ANSI D-20) eye colour name of a code ("BRO" gives "Brown"); an unknown code unchanged.</summary>
        internal static string EyeColor(string code)
        {
            return Lookup(code, "BLK=Black;BLU=Blue;BRO=Brown;GRY=Gray;GRN=Green;HAZ=Hazel;MAR=Maroon;PNK=Pink;DIC=Dichromatic;UNK=Unknown");
        }

        /// <summary>The AAMVA (ANSI D-20) hair colour name of a code ("BLN" gives "Blond"); an unknown code unchanged.</summary>
        internal static string HairColor(string code)
        {
            return Lookup(code, "BAL=Bald;BLK=Black;BLN=Blond;BRO=Brown;GRY=Gray;RED=Red/Auburn;SDY=Sandy;WHI=White;UNK=Unknown");
        }

        /// <summary>
        /// Height as on the document, except that three bare digits in feet-inches form (FII, as
        /// track 3 and version-01 barcodes write it: "510") become "5-10". Units ("070 IN",
        /// "178 cm") are kept.
        /// </summary>
        internal static string Height(string height)
        {
            string h = NullIfEmpty((height ?? string.Empty).Trim());
            bool feetInches = h != null && h.Length == 3 && h.All(char.IsDigit) && h[0] != '0' && int.Parse(h.Substring(1)) < 12;
            return feetInches ? h.Substring(0, 1) + "-" + h.Substring(1) : h;
        }

        /// <summary>
        /// A US ZIP code in its usual form: "223011234" gives "22301-1234", and an empty or
        /// all-zero +4 part is dropped ("223010000" gives "22301"). Other codes are only trimmed.
        /// </summary>
        internal static string PostalCode(string code)
        {
            string c = NullIfEmpty((code ?? string.Empty).Trim());
            if (c != null && c.Length == 9 && c.All(char.IsDigit))
            {
                return c.Substring(5) == "0000" ? c.Substring(0, 5) : c.Substring(0, 5) + "-" + c.Substring(5);
            }
            return c;
        }

        internal static string NullIfEmpty(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }

        internal static string Join(string separator, params string[] parts)
        {
            return NullIfEmpty(string.Join(separator, parts.Where(x => !string.IsNullOrEmpty(x))));
        }

        private static string Lookup(string code, string table)
        {
            string c = NullIfEmpty((code ?? string.Empty).Trim().ToUpperInvariant());
            var hit = table.Split(';').Select(x => x.Split('=')).FirstOrDefault(x => x[0] == c);
            return hit != null ? hit[1] : c;
        }
    }
}
