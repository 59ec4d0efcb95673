using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ParserHelper;

namespace SELVARIA.Shared
{
    /// <summary>
    /// A parsed document. The main program types its fields by property name (reflection), so the
    /// names are part of the saved keystroke profiles.
    /// </summary>
    public class Card
    {
        /// <summary>
        /// True until the text parser's verdict (SELVARIA's CardIssuingService) says otherwise.
        /// </summary>
        public bool IsValid { get; set; } = true;

        public TypeScan DataType { get; set; }

        /// <summary>
        /// When the scan was made.
        /// </summary>
        public DateTime Created { get; set; }

        public string Number { get; set; }
        public string NumberEU { get; set; }
        public string IIN { get; set; }
        public string DocType { get; set; }
        public string DocTypeCode { get; set; }
        public string IssuedBy { get; set; }
        public string IssuedByCountryName { get; set; }
        public string IssuedByDepartment { get; set; }
        public string IssuedByDepartmentCode { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? ExpirationDate { get; set; }

        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string FullName { get; set; }
        public DateTime? Birthdate { get; set; }
        public string PlaceOfBirth { get; set; }
        public string Gender { get; set; }

        public string Address { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string JurisdictionCodeAbbr { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }

        public string HairColor { get; set; }
        public string HairColorCode { get; set; }
        public string EyesColor { get; set; }
        public string EyeColorCode { get; set; }
        public string Height { get; set; }
        public string Weight { get; set; }
        public string RaceEthnicity { get; set; }

        public string mrzNationality { get; set; }
        public string mrzNationalityCountry { get; set; }
        public string mrzPersonalNumber { get; set; }
        public string MrzOptionalNumber { get; set; }

        public string ClassOfDriversLicense { get; set; }
        public string Endorsements { get; set; }
        public string Restrictions { get; set; }

        public string MiddleInitial => string.IsNullOrEmpty(MiddleName) ? string.Empty : MiddleName.Substring(0, 1);

        /// <summary>
        /// The full name of a US state or Canadian province, e.g. "Virginia" for VA; empty for other
        /// codes.
        /// </summary>
        public string JurisdictionCodeFull => ParserStateCountryHelper.GetJurisdictionName(JurisdictionCodeAbbr) ?? string.Empty;

        /// <summary>
        /// US ZIP codes as 12345 or 12345-6789 (the zero padding of AAMVA dropped), Canadian ones
        /// as A1B 2C3; anything else as it was read.
        /// </summary>
        public string FormattedPostalCode
        {
            get
            {
                string code = (PostalCode ?? string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty);
                if (Regex.IsMatch(code, @"^\d{9,11}$"))
                {
                    return code.Substring(5, 4) == "0000" ? code.Substring(0, 5) : code.Substring(0, 5) + "-" + code.Substring(5, 4);
                }

                if (Regex.IsMatch(code, @"^[A-Za-z]\d[A-Za-z]\d[A-Za-z]\d$"))
                {
                    return code.Substring(0, 3).ToUpperInvariant() + " " + code.Substring(3).ToUpperInvariant();
                }

                return (PostalCode ?? string.Empty).Trim();
            }
        }

        /// <summary>
        /// Full years since the birth date, or null without one.
        /// </summary>
        public int? Age
        {
            get
            {
                if (!Birthdate.HasValue)
                {
                    return null;
                }

                DateTime today = DateTime.Today;
                int age = today.Year - Birthdate.Value.Year;
                if (Birthdate.Value.Date > today.AddYears(-age))
                {
                    age--;
                }

                return age;
            }
        }

        /// <summary>
        /// Feet of the height ("5-08", "068 in" or "175 cm"); empty when it cannot be read.
        /// </summary>
        public string HeightFt
        {
            get
            {
                int? inches = HeightInInches();
                return inches.HasValue ? (inches.Value / 12).ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Inches beyond the whole feet of the height; empty when it cannot be read.
        /// </summary>
        public string HeightIn
        {
            get
            {
                int? inches = HeightInInches();
                return inches.HasValue ? (inches.Value % 12).ToString() : string.Empty;
            }
        }

        private int? HeightInInches()
        {
            string height = (Height ?? string.Empty).Trim().ToLowerInvariant();
            Match match = Regex.Match(height, @"^(\d)\s*-\s*(\d{1,2})$");
            if (match.Success)
            {
                return int.Parse(match.Groups[1].Value) * 12 + int.Parse(match.Groups[2].Value);
            }

            match = Regex.Match(height, @"^(\d+)\s*(in|cm)?$");
            if (!match.Success)
            {
                return null;
            }

            int value = int.Parse(match.Groups[1].Value);
            return match.Groups[2].Value == "cm" ? (int)Math.Round(value / 2.54) : value;
        }

        /// <summary>
        /// True when the document has an expiration date and it has passed.
        /// </summary>
        public bool CheckExpiration()
        {
            return ExpirationDate.HasValue && ExpirationDate.Value.Date < DateTime.Today;
        }

        /// <summary>
        /// Cleans every text field before it is typed into another program: control characters
        /// go, MRZ fillers ('&lt;') become spaces, runs of spaces shrink to one and the ends are
        /// trimmed.
        /// </summary>
        public void RemoveBadCharacters()
        {
            foreach (PropertyInfo property in TextProperties())
            {
                var value = (string)property.GetValue(this);
                if (value == null)
                {
                    continue;
                }

                var clean = new StringBuilder(value.Length);
                foreach (char c in value)
                {
                    if (!char.IsControl(c))
                    {
                        clean.Append(c == '<' ? ' ' : c);
                    }
                }

                property.SetValue(this, Regex.Replace(clean.ToString(), " {2,}", " ").Trim());
            }
        }

        /// <summary>
        /// A card whose text fields are empty strings rather than null.
        /// </summary>
        public static Card NewNullSafeCard()
        {
            var card = new Card();
            foreach (PropertyInfo property in TextProperties())
            {
                property.SetValue(card, string.Empty);
            }

            return card;
        }

        /// <summary>
        /// True when both cards hold the same document data (texts and dates); null and empty
        /// texts count as equal, and the scan type, validity and scan time are not compared.
        /// </summary>
        public static bool IsEqual(Card first, Card second)
        {
            foreach (PropertyInfo property in typeof(Card).GetProperties().Where(p => p.CanWrite))
            {
                if (property.PropertyType == typeof(string))
                {
                    if (((string)property.GetValue(first) ?? string.Empty) != ((string)property.GetValue(second) ?? string.Empty))
                    {
                        return false;
                    }
                }
                else if (property.PropertyType == typeof(DateTime?) && !Equals(property.GetValue(first), property.GetValue(second)))
                {
                    return false;
                }
            }

            return true;
        }

        private static PropertyInfo[] TextProperties()
        {
            return typeof(Card).GetProperties().Where(p => p.CanWrite && p.PropertyType == typeof(string)).ToArray();
        }
    }
}
