using System;
using System.Collections.Generic;

namespace ParserHelper
{
    /// <summary>
    /// A parsed identity document in the shape of an AAMVA driver's licence, also used for MRZ
    /// documents and bank cards. Codes are kept as on the document; absent fields are null.
    /// </summary>
    public class AamvaCard
    {
        /// <summary>"DL", "ID", "CC" for a bank card, or the MRZ document code ("P", "ID", "I"...).</summary>
        public string DocumentType { get; set; }

        /// <summary>First street line.</summary>
        public string Address1 { get; set; }

        /// <summary>Second street line.</summary>
        public string Address2 { get; set; }

        /// <summary>Licence or ID number, MRZ document number, or bank card number.</summary>
        public string LicenseNumber { get; set; }

        /// <summary>Name of the issuer: jurisdiction name (AAMVA) or issuing state name (MRZ).</summary>
        public string IssuedBy { get; set; }

        /// <summary>3-letter code of the issuing country (AAMVA country, MRZ issuing state).</summary>
        public string CountryCode { get; set; }

        /// <summary>Issuer identification number: AAMVA IIN or the first six digits of a card number.</summary>
        public string IIN { get; set; }

        /// <summary>US state or Canadian province code ("VA"), else the MRZ issuing state.</summary>
        public string JurisdictionCode { get; set; }

        public string PostalCode { get; set; }

        /// <summary>3-letter code of the holder's country: AAMVA country, MRZ nationality.</summary>
        public string Country { get; set; }

        public string City { get; set; }

        public string FirstName { get; set; }

        /// <summary>All given names after the first, separated by spaces.</summary>
        public string MiddleName { get; set; }

        public string LastName { get; set; }

        /// <summary>"FIRST MIDDLE LAST"; the name field as read is kept in ParsedFields.</summary>
        public string FullName { get; set; }

        /// <summary>"Male" or "Female"; any other code as read.</summary>
        public string Gender { get; set; }

        /// <summary>Eye colour name ("Brown"); the raw code is in ParsedFields["EyeColor"].</summary>
        public string EyeColor { get; set; }

        /// <summary>Hair colour name ("Black"); the raw code is in ParsedFields["HairColor"].</summary>
        public string HairColor { get; set; }

        public string EndorsementsCode { get; set; }

        public string RestrictionCode { get; set; }

        /// <summary>Vehicle class of a licence.</summary>
        public string ClassificationCode { get; set; }

        public DateTime? IssueDate { get; set; }

        public DateTime? Birthdate { get; set; }

        /// <summary>Last valid day; null when the document never expires or has no expiry.</summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>Height as on the document ("070 IN", "178 cm"), feet-inches written "5-10".</summary>
        public string Height { get; set; }

        /// <summary>Weight in pounds (converted when the document gives kilograms).</summary>
        public string WeightLBS { get; set; }
    }

    /// <summary>
    /// The parser's view of a document: the card fields plus every raw field read, keyed by a
    /// descriptive name ("LicenseNumber", "EyeColor", "HairColor", ...) or, for fields without
    /// one, by the AAMVA element ID.
    /// </summary>
    public class IdentityCardPresenter : AamvaCard
    {
        internal IdentityCardPresenter()
        {
            ParsedFields = new Dictionary<string, string>();
        }

        /// <summary>Raw field values as read from the document.</summary>
        public Dictionary<string, string> ParsedFields { get; private set; }
    }
}
