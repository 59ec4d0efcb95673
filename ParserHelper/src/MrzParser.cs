using System;
using System.Linq;

namespace ParserHelper
{
    /// <summary>
    /// The fields of an ICAO Doc 9303 machine-readable zone, read by position from whatever lines
    /// are present: TD1 (3 lines of 30), TD2 and MRV-B visas (2 of 36), TD3 and MRV-A visas
    /// (2 of 44). Fields of a missing line are empty; fillers ('&lt;') are kept.
    /// </summary>
    internal class MrzFields
    {
        internal MrzFields(string[] lines)
        {
            Lines = lines;
            string l1 = Line(0), l2 = Line(1);
            Width = l1.Length;
            Code = Cut(l1, 0, 2).Trim('<');
            IssuingState = Cut(l1, 2, 3);
            bool visa = Code.StartsWith("V", StringComparison.Ordinal);
            if (Width <= 30)
            {
                Number = Cut(l1, 5, 9);
                NumberCheck = Cut(l1, 14, 1);
                OptionalData = Cut(l1, 15, 15);
                // A document number longer than 9 characters goes on in the optional data, up to
                // its check digit before the first filler; the check position holds '<'.
                if (NumberCheck == "<" && OptionalData.Length > 0 && OptionalData[0] != '<')
                {
                    int filler = OptionalData.IndexOf('<');
                    string rest = filler < 0 ? OptionalData : OptionalData.Substring(0, filler);
                    Number += rest.Substring(0, rest.Length - 1);
                    NumberCheck = rest.Substring(rest.Length - 1);
                    OptionalData = OptionalData.Substring(rest.Length);
                }
                BirthDate = Cut(l2, 0, 6);
                BirthDateCheck = Cut(l2, 6, 1);
                Sex = Cut(l2, 7, 1);
                ExpirationDate = Cut(l2, 8, 6);
                ExpirationDateCheck = Cut(l2, 14, 1);
                Nationality = Cut(l2, 15, 3);
                OptionalData2 = Cut(l2, 18, 11);
                CompositeCheck = Cut(l2, 29, 1);
                CompositeData = Cut(l1, 5, 25) + Cut(l2, 0, 7) + Cut(l2, 8, 7) + Cut(l2, 18, 11);
                Name = Line(2);
            }
            else
            {
                int end = Width <= 36 ? 35 : 43;
                Number = Cut(l2, 0, 9);
                NumberCheck = Cut(l2, 9, 1);
                Nationality = Cut(l2, 10, 3);
                BirthDate = Cut(l2, 13, 6);
                BirthDateCheck = Cut(l2, 19, 1);
                Sex = Cut(l2, 20, 1);
                ExpirationDate = Cut(l2, 21, 6);
                ExpirationDateCheck = Cut(l2, 27, 1);
                // Visas have no composite digit; TD3 has a check digit for its personal number.
                OptionalData = Cut(l2, 28, visa ? end + 1 - 28 : Width <= 36 ? 7 : 14);
                OptionalDataCheck = visa || Width <= 36 ? null : Cut(l2, 42, 1);
                CompositeCheck = visa ? null : Cut(l2, end, 1);
                CompositeData = Cut(l2, 0, 10) + Cut(l2, 13, 7) + Cut(l2, 21, end - 21);
                Name = Cut(l1, 5, Width - 5);
            }
        }

        internal string[] Lines { get; private set; }
        internal int Width { get; private set; }
        internal string Code { get; private set; }
        internal string IssuingState { get; private set; }
        internal string Number { get; private set; }
        internal string NumberCheck { get; private set; }
        internal string Nationality { get; private set; }
        internal string BirthDate { get; private set; }
        internal string BirthDateCheck { get; private set; }
        internal string Sex { get; private set; }
        internal string ExpirationDate { get; private set; }
        internal string ExpirationDateCheck { get; private set; }
        /// <summary>Optional data after the document number: TD1 line 1, TD2/TD3 line 2 (TD3: personal number).</summary>
        internal string OptionalData { get; private set; }
        internal string OptionalDataCheck { get; private set; }
        /// <summary>TD1 only: the optional data of line 2.</summary>
        internal string OptionalData2 { get; private set; }
        internal string CompositeCheck { get; private set; }
        internal string CompositeData { get; private set; }
        internal string Name { get; private set; }

        /// <summary>
        /// The ICAO 9303 check digit of a field: characters weigh 7, 3, 1 in turn, digits count
        /// as themselves, A-Z as 10-35 and '&lt;' as 0; the digit is the sum modulo 10.
        /// </summary>
        internal static char CheckDigit(string field)
        {
            int sum = 0;
            for (int i = 0; i < field.Length; i++)
            {
                char c = field[i];
                int value = char.IsDigit(c) ? c - '0' : c >= 'A' && c <= 'Z' ? c - 'A' + 10 : 0;
                sum += value * new[] { 7, 3, 1 }[i % 3];
            }
            return (char)('0' + sum % 10);
        }

        /// <summary>
        /// Splits MRZ text into lines: CR/LF separate lines, blanks inside a line are dropped,
        /// and a single run of exactly 90, 72 or 88 characters is cut into its TD1/TD2/TD3 lines.
        /// </summary>
        internal static string[] SplitLines(string text)
        {
            var lines = (text ?? string.Empty).Split('\r', '\n')
                .Select(x => new string(x.Where(c => !char.IsWhiteSpace(c)).ToArray()))
                .Where(x => x.Length > 0).ToArray();
            if (lines.Length == 1 && (lines[0].Length == 90 || lines[0].Length == 72 || lines[0].Length == 88))
            {
                int width = lines[0].Length == 90 ? 30 : lines[0].Length / 2;
                return Enumerable.Range(0, lines[0].Length / width).Select(i => lines[0].Substring(i * width, width)).ToArray();
            }
            return lines;
        }

        private string Line(int index)
        {
            return index < Lines.Length ? Lines[index] : string.Empty;
        }

        private static string Cut(string line, int start, int length)
        {
            return start >= line.Length ? string.Empty : line.Substring(start, Math.Min(length, line.Length - start));
        }
    }

    /// <summary>
    /// Parses an ICAO Doc 9303 machine-readable zone into a card and checks its check digits.
    /// </summary>
    internal static class MrzParser
    {
        /// <summary>Text of MRZ characters only (A-Z, 0-9, '&lt;', line breaks) with at least one filler.</summary>
        internal static bool Recognises(string text)
        {
            var lines = MrzFields.SplitLines(text);
            return lines.Length > 0 && lines.Any(x => x.Contains('<'))
                && lines.All(x => x.All(c => (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '<'));
        }

        internal static void Parse(string text, ParseSession s)
        {
            var lines = MrzFields.SplitLines(text);
            int width = lines.Max(x => x.Length);
            int width2 = width <= 30 ? 30 : width <= 36 ? 36 : 44;
            int count = width2 == 30 ? 3 : 2;
            if (width > 44 || lines.Length > count)
            {
                s.Error(ValidationCodeNumber.InvalidLineLength);
                return;
            }
            if (lines.Length < count || lines.Any(x => x.Length != width2))
            {
                s.Error(ValidationCodeNumber.Truncated);
                return;
            }

            var mrz = new MrzFields(lines);
            Check(mrz.Number, mrz.NumberCheck, ValidationCodeNumber.CheckDigitDocumentNumber, s);
            Check(mrz.BirthDate, mrz.BirthDateCheck, ValidationCodeNumber.CheckDigitBirthDate, s);
            Check(mrz.ExpirationDate, mrz.ExpirationDateCheck, ValidationCodeNumber.CheckDigitExpirationDate, s);
            // An empty personal number may carry '<' instead of its check digit 0.
            if (mrz.OptionalDataCheck != null && !(mrz.OptionalDataCheck == "<" && mrz.OptionalData.All(c => c == '<')))
            {
                Check(mrz.OptionalData, mrz.OptionalDataCheck, ValidationCodeNumber.CheckDigitOptionalData, s);
            }
            if (mrz.CompositeCheck != null)
            {
                Check(mrz.CompositeData, mrz.CompositeCheck, ValidationCodeNumber.CheckDigitComposite, s);
            }

            var card = s.Card;
            card.DocumentType = mrz.Code;
            card.LicenseNumber = Clean(mrz.Number);
            card.CountryCode = Clean(mrz.IssuingState);
            card.Country = Clean(mrz.Nationality);
            card.IssuedBy = ParserStateCountryHelper.GetNameOfCountry(mrz.IssuingState);
            card.JurisdictionCode = ParserStateCountryHelper.GetJurisdictionCode(mrz.IssuingState, mrz.Width <= 30 ? mrz.OptionalData2 : mrz.OptionalData);
            card.Gender = ParseSession.Gender(mrz.Sex);
            card.Birthdate = s.Date(mrz.BirthDate.Trim('<'), "yyMMdd", false);
            card.ExpirationDate = s.Date(mrz.ExpirationDate.Trim('<'), "yyMMdd", true);
            // Primary identifier (last name) and secondary identifier (given names) are split by
            // "<<"; a single '<' stands for a space inside either.
            int split = mrz.Name.IndexOf("<<", StringComparison.Ordinal);
            string primary = split < 0 ? mrz.Name : mrz.Name.Substring(0, split);
            string secondary = split < 0 ? string.Empty : mrz.Name.Substring(split + 2);
            s.SetNames(Clean(primary), Clean(secondary));

            s.Keep("DocumentCode", mrz.Code);
            s.Keep("IssuingState", card.CountryCode);
            s.Keep("DocumentNumber", card.LicenseNumber);
            s.Keep("Nationality", card.Country);
            s.Keep("Birthdate", mrz.BirthDate);
            s.Keep("Gender", mrz.Sex);
            s.Keep("ExpirationDate", mrz.ExpirationDate);
            s.Keep("OptionalData", Clean(mrz.OptionalData));
            s.Keep("OptionalData2", Clean(mrz.OptionalData2));
            s.Keep("Name", mrz.Name.TrimEnd('<'));
            s.Finish(true, true);
        }

        /// <summary>Fillers become spaces; the result is trimmed and null when empty.</summary>
        internal static string Clean(string field)
        {
            return ParseSession.NullIfEmpty((field ?? string.Empty).Replace('<', ' ').Trim());
        }

        private static void Check(string field, string check, ValidationCodeNumber code, ParseSession s)
        {
            if (check != MrzFields.CheckDigit(field).ToString())
            {
                s.Verification(code);
            }
        }
    }
}
