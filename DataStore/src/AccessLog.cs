using System;

namespace DataStore
{
    /// <summary>
    /// One row of the credit card interface's access log: the ID scan (its personal fields already
    /// encrypted by the caller), the station and the credit card's holder, type and last 4 digits.
    /// </summary>
    public class AccessLog
    {
        public string Number { get; set; }
        public string IIN { get; set; }
        public DateTime TimeScan { get; set; }
        /// <summary>
        /// "Id" for a scanned ID, "Manual" for a typed entry.
        /// </summary>
        public string AuthType { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        /// <summary>
        /// True male, false female, null unknown.
        /// </summary>
        public bool? Gender { get; set; }
        public DateTime? Birthdate { get; set; }
        public string HairColor { get; set; }
        public string EyeColor { get; set; }
        public string Weight { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string JurisdictionCode { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public DateTime? IssuedDate { get; set; }
        public string IssuedBy { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string ClassOfDriversLicense { get; set; }
        public string StationName { get; set; }
        public DateTime? CrCardTimeScan { get; set; }
        public string CardHolderName { get; set; }
        public string CreditCardNumberLast4 { get; set; }
        public string CreditCardType { get; set; }
    }
}
