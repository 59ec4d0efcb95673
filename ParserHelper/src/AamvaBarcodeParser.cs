using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ParserHelper
{
    /// <summary>
    /// Reads the text of a PDF417 barcode laid out by the AAMVA DL/ID Card Design Standard:
    /// "@", LF, RS, CR, the file type "ANSI " (or "AAMVA"), the 6-digit IIN, the 2-digit AAMVA
    /// version, from version 02 on a 2-digit jurisdiction version, the 2-digit number of entries,
    /// and per entry a subfile designator (type "DL"/"ID"/"Z?", 4-digit offset, 4-digit length).
    /// Each subfile starts with its type and holds elements (3-letter ID and value) separated by
    /// LF and ended by CR.
    /// </summary>
    internal static class AamvaBarcodeParser
    {
        /// <summary>
        /// Descriptive keys of the raw values in ParsedFields. Where two IDs share a key, the one
        /// of the later versions is listed first (version 01 used DAB, DAR, DAS, DAT).
        /// </summary>
        private static readonly string[,] Keys =
        {
            { "DAQ", "LicenseNumber" }, { "DCS", "LastName" }, { "DAB", "LastName" }, { "DAC", "FirstName" },
            { "DAD", "MiddleName" }, { "DCT", "GivenNames" }, { "DAA", "FullName" }, { "DAG", "Address1" },
            { "DAH", "Address2" }, { "DAI", "City" }, { "DAJ", "JurisdictionCode" }, { "DAK", "PostalCode" },
            { "DCG", "Country" }, { "DBA", "ExpirationDate" }, { "DBB", "Birthdate" }, { "DBD", "IssueDate" },
            { "DBC", "Gender" }, { "DAY", "EyeColor" }, { "DAZ", "HairColor" }, { "DAU", "Height" },
            { "DAW", "Weight" }, { "DAX", "WeightKg" }, { "DCA", "ClassificationCode" }, { "DAR", "ClassificationCode" },
            { "DCB", "RestrictionCode" }, { "DAS", "RestrictionCode" }, { "DCD", "EndorsementsCode" }, { "DAT", "EndorsementsCode" },
        };

        /// <summary>True for text that starts with "@" or carries the file type within its first 16 characters.</summary>
        internal static bool Recognises(string text)
        {
            return text[0] == '@' || FileTypeIndex(text) >= 0;
        }

        internal static void Parse(string text, ParseSession s)
        {
            int fileType = FileTypeIndex(text);
            if (fileType < 0)
            {
                s.Error(text.Length < 16 ? ValidationCodeNumber.Truncated : ValidationCodeNumber.UnknownFormat);
                return;
            }
            // Offsets count from the compliance indicator "@".
            int origin = Math.Max(0, text.LastIndexOf('@', fileType));
            text = text.Substring(origin);
            int p = fileType - origin + 5;
            if (text.Length < p + 10 || !IsDigits(text, p, 8))
            {
                s.Error(text.Length < p + 10 ? ValidationCodeNumber.Truncated : ValidationCodeNumber.UnknownFormat);
                return;
            }
            string iin = text.Substring(p, 6);
            int version = int.Parse(text.Substring(p + 6, 2), CultureInfo.InvariantCulture);
            p += 8;
            // The jurisdiction version exists from version 02 on; where the first designator does
            // not stand where the version says, the other layout is taken.
            bool jurisdictionVersion = version >= 2;
            if (!IsDesignator(text, p + (jurisdictionVersion ? 4 : 2)) && IsDesignator(text, p + (jurisdictionVersion ? 2 : 4)))
            {
                jurisdictionVersion = !jurisdictionVersion;
            }
            p += jurisdictionVersion ? 2 : 0;
            int entries = IsDigits(text, p, 2) ? int.Parse(text.Substring(p, 2), CultureInfo.InvariantCulture) : 0;
            p += 2;

            var elements = new List<KeyValuePair<string, string>>();
            string documentType = null;
            int found = 0;
            for (; found < entries && IsDesignator(text, p); found++, p += 10)
            {
                string type = text.Substring(p, 2);
                int offset = int.Parse(text.Substring(p + 2, 4), CultureInfo.InvariantCulture);
                int length = int.Parse(text.Substring(p + 6, 4), CultureInfo.InvariantCulture);
                string body = Subfile(text, type, offset, length, p + 10 * (entries - found), s);
                if (body != null)
                {
                    documentType = documentType ?? (type == "DL" || type == "ID" ? type : null);
                    elements.AddRange(Elements(body.Substring(2)));
                }
            }
            if (found < entries)
            {
                if (p + 10 > text.Length)
                {
                    s.Error(ValidationCodeNumber.Truncated);
                }
                else
                {
                    s.Verification(ValidationCodeNumber.HeaderMismatch);
                }
            }
            if (elements.Count == 0)
            {
                s.Error(ValidationCodeNumber.Truncated);
                return;
            }
            s.Card.IIN = iin;
            s.Card.DocumentType = documentType ?? "DL";
            Fill(elements, version, s);
            s.Finish(true, true);
        }

        /// <summary>
        /// The subfile a designator points at. When the offset does not point at the subfile's
        /// type, the type is searched after the header (HeaderMismatch) and read to the next CR;
        /// null when it is not found. A subfile that runs past the end of the text by more than
        /// its final CR, or starts beyond it, is truncated.
        /// </summary>
        private static string Subfile(string text, string type, int offset, int length, int headerEnd, ParseSession s)
        {
            if (offset + 2 <= text.Length && string.CompareOrdinal(text, offset, type, 0, 2) == 0)
            {
                if (offset + length > text.Length + 1)
                {
                    s.Error(ValidationCodeNumber.Truncated);
                }
                return text.Substring(offset, Math.Min(length, text.Length - offset));
            }
            int start = headerEnd - 1;
            do
            {
                start = text.IndexOf(type, start + 1, StringComparison.Ordinal);
            }
            while (start >= 0 && !(start + 5 <= text.Length && text.Skip(start + 2).Take(3).All(c => c >= 'A' && c <= 'Z')));
            if (offset >= text.Length)
            {
                s.Error(ValidationCodeNumber.Truncated);
            }
            s.Verification(ValidationCodeNumber.HeaderMismatch);
            if (start < 0)
            {
                return null;
            }
            int end = text.IndexOf('\r', start);
            return end < 0 ? text.Substring(start) : text.Substring(start, end - start);
        }

        /// <summary>Splits a subfile body into (ID, trimmed value) pairs.</summary>
        private static IEnumerable<KeyValuePair<string, string>> Elements(string body)
        {
            return body.Split('\n', '\r', '\x1e')
                .Where(x => x.Length >= 3 && x.Take(3).All(c => (c >= 'A' && c <= 'Z') || char.IsDigit(c)))
                .Select(x => new KeyValuePair<string, string>(x.Substring(0, 3), x.Substring(3).Trim()));
        }

        private static void Fill(List<KeyValuePair<string, string>> elements, int version, ParseSession s)
        {
            var e = new Dictionary<string, string>();
            foreach (var pair in elements.Where(x => x.Value.Length > 0))
            {
                if (!e.ContainsKey(pair.Key))
                {
                    e[pair.Key] = pair.Value;
                }
            }
            for (int i = 0; i < Keys.GetLength(0); i++)
            {
                s.Keep(Keys[i, 1], Get(e, Keys[i, 0]));
            }
            foreach (var pair in e.Where(x => !Enumerable.Range(0, Keys.GetLength(0)).Any(i => Keys[i, 0] == x.Key)))
            {
                s.Keep(pair.Key, pair.Value);
            }

            var card = s.Card;
            card.LicenseNumber = Get(e, "DAQ");
            // Version 01 gave the whole name in DAA ("LAST,FIRST,MIDDLE") or DAB/DAC/DAD,
            // versions 02-03 the family name in DCS and the given names in DCT, and version 04
            // on DCS, DAC and DAD.
            string fullName = Get(e, "DAA");
            if (fullName != null && Get(e, "DCS", "DAB") == null)
            {
                SplitFullName(fullName, s);
            }
            s.SetNames(Get(e, "DCS", "DAB"), Get(e, "DAC") != null ? ParseSession.Join(" ", Get(e, "DAC"), Get(e, "DAD")) : Get(e, "DCT"));

            card.Address1 = Get(e, "DAG");
            card.Address2 = Get(e, "DAH");
            card.City = Get(e, "DAI");
            card.JurisdictionCode = Get(e, "DAJ");
            card.PostalCode = ParseSession.PostalCode(Get(e, "DAK"));
            card.CountryCode = Get(e, "DCG") ?? ParserStateCountryHelper.GetCountryOfJurisdiction(card.JurisdictionCode);
            card.Country = card.CountryCode;
            card.IssuedBy = ParserStateCountryHelper.GetJurisdictionName(card.JurisdictionCode) ?? card.JurisdictionCode;

            // From version 02 on, US documents write dates MMDDCCYY and Canadian ones CCYYMMDD;
            // version 01 wrote CCYYMMDD. A date that fits only the other order is read that way.
            string order = version >= 2 && card.CountryCode != "CAN" ? "MMddyyyy" : "yyyyMMdd";
            card.ExpirationDate = Date(Get(e, "DBA"), order, s);
            card.Birthdate = Date(Get(e, "DBB"), order, s);
            card.IssueDate = Date(Get(e, "DBD"), order, s);

            card.Gender = ParseSession.Gender(Get(e, "DBC"));
            card.EyeColor = ParseSession.EyeColor(Get(e, "DAY"));
            card.HairColor = ParseSession.HairColor(Get(e, "DAZ"));
            card.Height = ParseSession.Height(Get(e, "DAU")) ?? (Get(e, "DAV") != null ? Get(e, "DAV") + " cm" : null);
            card.WeightLBS = Pounds(Get(e, "DAW"), Get(e, "DAX"));
            card.ClassificationCode = Get(e, "DCA", "DAR");
            card.RestrictionCode = Get(e, "DCB", "DAS");
            card.EndorsementsCode = Get(e, "DCD", "DAT");
        }

        /// <summary>
        /// Splits a version-01 full name: with commas or '$' it is "LAST,FIRST,MIDDLE...",
        /// otherwise "FIRST MIDDLE... LAST".
        /// </summary>
        private static void SplitFullName(string fullName, ParseSession s)
        {
            if (fullName.IndexOfAny(new[] { ',', '$' }) >= 0)
            {
                var parts = fullName.Split(new[] { ',', '$' }, 2);
                s.SetNames(parts[0], parts[1]);
                return;
            }
            var words = ParseSession.Words(fullName);
            s.SetNames(words.LastOrDefault(), string.Join(" ", words.Take(words.Length - 1)));
        }

        /// <summary>
        /// A full date in the expected order, or in the other order when only that one fits;
        /// otherwise as ParseSession.Date (InvalidDate for a present but impossible date).
        /// </summary>
        private static DateTime? Date(string value, string order, ParseSession s)
        {
            string other = order == "yyyyMMdd" ? "MMddyyyy" : "yyyyMMdd";
            DateTime date;
            if (value != null && !DateTime.TryParseExact(value, order, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                && DateTime.TryParseExact(value, other, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            return s.Date(value, order, true);
        }

        /// <summary>Weight in pounds from DAW, or converted from kilograms (DAX); leading zeros dropped.</summary>
        private static string Pounds(string pounds, string kilograms)
        {
            int value;
            if (pounds != null && int.TryParse(pounds.Split(' ')[0], NumberStyles.None, CultureInfo.InvariantCulture, out value))
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
            if (kilograms != null && int.TryParse(kilograms.Split(' ')[0], NumberStyles.None, CultureInfo.InvariantCulture, out value))
            {
                return ((int)Math.Round(value * 2.20462)).ToString(CultureInfo.InvariantCulture);
            }
            return pounds;
        }

        /// <summary>The first non-empty value among the IDs.</summary>
        private static string Get(Dictionary<string, string> e, params string[] ids)
        {
            string value = null;
            return ids.Any(id => e.TryGetValue(id, out value)) ? value : null;
        }

        private static int FileTypeIndex(string text)
        {
            string head = text.Length > 16 ? text.Substring(0, 16) : text;
            int ansi = head.IndexOf("ANSI ", StringComparison.Ordinal);
            return ansi >= 0 ? ansi : head.IndexOf("AAMVA", StringComparison.Ordinal);
        }

        private static bool IsDesignator(string text, int p)
        {
            return p + 10 <= text.Length && char.IsUpper(text[p]) && char.IsLetterOrDigit(text[p + 1]) && IsDigits(text, p + 2, 8);
        }

        private static bool IsDigits(string text, int p, int count)
        {
            return p >= 0 && p + count <= text.Length && text.Skip(p).Take(count).All(c => c >= '0' && c <= '9');
        }
    }
}
