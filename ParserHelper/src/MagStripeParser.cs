using System;
using System.Linq;

namespace ParserHelper
{
    /// <summary>
    /// Reads a magnetic-stripe swipe: tracks start with '%' (track 1 and AAMVA track 3) or ';'
    /// (track 2) and end with '?' (the last one may lack it). A track 1 of "B" and digits is a
    /// bank card (ISO/IEC 7813 format B), anything else an AAMVA licence.
    /// </summary>
    internal static class MagStripeParser
    {
        internal static void Parse(string text, ParseSession s)
        {
            string track1 = null, track2 = null, track3 = null;
            for (int i = 0; i < text.Length; i++)
            {
                char start = text[i];
                if (start != '%' && start != ';' && start != '#')
                {
                    continue;
                }
                int end = text.IndexOf('?', i + 1);
                string body = (end < 0 ? text.Substring(i + 1) : text.Substring(i + 1, end - i - 1)).TrimEnd('\r', '\n');
                if (start == '%' && track1 == null && track2 == null)
                {
                    track1 = body;
                }
                else if (start == ';' && track2 == null)
                {
                    track2 = body;
                }
                else if (track3 == null)
                {
                    track3 = body;
                }
                i = end < 0 ? text.Length : end;
            }

            if (string.IsNullOrEmpty(track1) && string.IsNullOrEmpty(track2) && string.IsNullOrEmpty(track3))
            {
                s.Error(ValidationCodeNumber.Truncated);
            }
            else if (track1 != null && track1.Length > 1 && track1[0] == 'B' && char.IsDigit(track1[1]))
            {
                ParseBankCard(track1, s);
            }
            else
            {
                ParseLicence(track1, track2, track3, s);
            }
        }

        /// <summary>
        /// Track 1 format B: "B" PAN "^" SURNAME "/" GIVEN NAMES [".TITLE"] "^" YYMM, service code,
        /// discretionary data. The card is valid through the last day of its expiry month.
        /// </summary>
        private static void ParseBankCard(string track1, ParseSession s)
        {
            var fields = track1.Split('^');
            if (fields.Length < 3 || fields[2].Length < 4)
            {
                s.Error(ValidationCodeNumber.Truncated);
                return;
            }
            var card = s.Card;
            string pan = new string(fields[0].Skip(1).Where(char.IsDigit).ToArray());
            card.DocumentType = "CC";
            card.LicenseNumber = pan;
            card.IIN = pan.Length >= 6 ? pan.Substring(0, 6) : null;
            if (!Luhn(pan))
            {
                s.Verification(ValidationCodeNumber.CheckDigitCardNumber);
            }
            string name = fields[1].Trim();
            s.Keep("Name", name);
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                string given = name.Substring(slash + 1);
                int title = given.IndexOf('.');
                s.SetNames(name.Substring(0, slash), title >= 0 ? given.Substring(0, title) : given);
            }
            else
            {
                var words = ParseSession.Words(name);
                s.SetNames(words.FirstOrDefault(), string.Join(" ", words.Skip(1)));
            }
            string expiry = fields[2].Substring(0, 4);
            s.Keep("ExpirationDate", expiry);
            s.Keep("ServiceCode", fields[2].Length >= 7 ? fields[2].Substring(4, 3) : null);
            card.ExpirationDate = EndOfMonth(s.Date(expiry + "01", "yyMMdd", true));
            s.Finish(false, true);
        }

        /// <summary>
        /// AAMVA tracks. Track 1: state (2), city (up to 13), name "LAST$FIRST$MIDDLE" (up to
        /// 35), address "LINE1$LINE2", each ended by '^' when shorter than its maximum. Track 2:
        /// IIN (6), number (up to 13), '=', expiry YYMM, birth date CCYYMMDD, number overflow.
        /// Track 3: versions (2), postal code (11), class (2), restrictions (10), endorsements
        /// (4), sex (1), height (3), weight (3), hair (3), eyes (3).
        /// </summary>
        private static void ParseLicence(string track1, string track2, string track3, ParseSession s)
        {
            var card = s.Card;
            card.DocumentType = "DL";
            bool expires = true;
            if (!string.IsNullOrEmpty(track1))
            {
                int p = 2;
                card.JurisdictionCode = track1.Length >= 2 ? track1.Substring(0, 2) : null;
                card.City = ParseSession.NullIfEmpty(Field(track1, ref p, 13).Trim());
                bool complete;
                string name = Field(track1, ref p, 35, out complete);
                string address = Field(track1, ref p, track1.Length);
                if (!complete)
                {
                    s.Error(ValidationCodeNumber.Truncated);
                }
                s.Keep("Name", name);
                var nameParts = name.Split(new[] { '$', ',' }, 2);
                s.SetNames(nameParts[0], nameParts.Length > 1 ? nameParts[1] : null);
                var lines = address.Split('$').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
                card.Address1 = lines.FirstOrDefault();
                card.Address2 = ParseSession.NullIfEmpty(string.Join(", ", lines.Skip(1)));
            }
            if (!string.IsNullOrEmpty(track2))
            {
                int equals = track2.IndexOf('=');
                if (equals < 6 || track2.Length < equals + 13)
                {
                    s.Error(ValidationCodeNumber.Truncated);
                }
                else
                {
                    card.IIN = track2.Substring(0, 6);
                    card.LicenseNumber = track2.Substring(6, equals - 6) + track2.Substring(equals + 13).Trim('=', ' ');
                    string expiry = track2.Substring(equals + 1, 4);
                    s.Keep("LicenseNumber", card.LicenseNumber);
                    s.Keep("ExpirationDate", expiry);
                    s.Keep("Birthdate", track2.Substring(equals + 5, 8));
                    card.Birthdate = s.Date(track2.Substring(equals + 5, 8), "yyyyMMdd", false);
                    expires = expiry.Substring(2) != "77";
                    card.ExpirationDate = expires ? Expiry(expiry, card.Birthdate, s) : null;
                }
            }
            if (!string.IsNullOrEmpty(track3) && track3.Length > 2)
            {
                card.PostalCode = ParseSession.PostalCode(Cut(track3, 2, 11));
                card.ClassificationCode = Cut(track3, 13, 2);
                card.RestrictionCode = Cut(track3, 15, 10);
                card.EndorsementsCode = Cut(track3, 25, 4);
                card.Gender = ParseSession.Gender(Cut(track3, 29, 1));
                card.Height = ParseSession.Height(Cut(track3, 30, 3));
                card.WeightLBS = Cut(track3, 33, 3)?.TrimStart('0');
                s.Keep("HairColor", Cut(track3, 36, 3));
                s.Keep("EyeColor", Cut(track3, 39, 3));
                card.HairColor = ParseSession.HairColor(Cut(track3, 36, 3));
                card.EyeColor = ParseSession.EyeColor(Cut(track3, 39, 3));
            }
            card.CountryCode = ParserStateCountryHelper.GetCountryOfJurisdiction(card.JurisdictionCode);
            card.Country = card.CountryCode;
            card.IssuedBy = ParserStateCountryHelper.GetJurisdictionName(card.JurisdictionCode) ?? card.JurisdictionCode;
            s.Finish(true, expires);
        }

        /// <summary>
        /// Track 2 expiry YYMM: month 88 means the last day of the birth month in year YY, 99 the
        /// birthday in year YY (77, never expiring, is handled by the caller), any other month
        /// its last day.
        /// </summary>
        private static DateTime? Expiry(string yymm, DateTime? birthdate, ParseSession s)
        {
            string month = yymm.Substring(2);
            if ((month == "88" || month == "99") && birthdate != null)
            {
                var year = s.Date(yymm.Substring(0, 2) + "0101", "yyMMdd", true);
                if (year == null)
                {
                    return null;
                }
                int day = Math.Min(birthdate.Value.Day, DateTime.DaysInMonth(year.Value.Year, birthdate.Value.Month));
                var date = new DateTime(year.Value.Year, birthdate.Value.Month, day);
                return month == "88" ? EndOfMonth(date) : date;
            }
            return EndOfMonth(s.Date(yymm + "01", "yyMMdd", true));
        }

        private static DateTime? EndOfMonth(DateTime? date)
        {
            return date?.AddDays(DateTime.DaysInMonth(date.Value.Year, date.Value.Month) - date.Value.Day);
        }

        /// <summary>
        /// Reads a variable field of at most max characters that ends with '^' when shorter;
        /// complete is false when the track ends before either.
        /// </summary>
        private static string Field(string track, ref int p, int max, out bool complete)
        {
            int start = Math.Min(p, track.Length);
            int caret = track.IndexOf('^', start);
            int end = caret >= 0 && caret - start <= max ? caret : Math.Min(start + max, track.Length);
            complete = end == caret || end - start == max;
            p = end == caret ? caret + 1 : end;
            return track.Substring(start, end - start);
        }

        private static string Field(string track, ref int p, int max)
        {
            bool complete;
            return Field(track, ref p, max, out complete);
        }

        /// <summary>The trimmed fixed-position field, or null when empty or beyond the track.</summary>
        private static string Cut(string track, int start, int length)
        {
            return start >= track.Length ? null : ParseSession.NullIfEmpty(track.Substring(start, Math.Min(length, track.Length - start)).Trim());
        }

        /// <summary>The Luhn (ISO/IEC 7812) check over a card number, check digit last.</summary>
        private static bool Luhn(string digits)
        {
            if (digits.Length < 12)
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                int d = digits[digits.Length - 1 - i] - '0';
                sum += i % 2 == 1 ? (d * 2 > 9 ? d * 2 - 9 : d * 2) : d;
            }
            return sum % 10 == 0;
        }
    }
}
