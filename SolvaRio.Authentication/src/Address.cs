/*
 * Holds one postal address both as separate string parts and as one unformatted string;
 * DocumentModel keeps one such address for each data source.
 */
namespace SolvaRio.Authentication
{
    public class Address
    {
        public string Address1 { get; set; }

        public string Address2 { get; set; }
        public string City { get; set; }
        public string JurisdictionCode { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// unformatted address
        /// </summary>
        public string FullAddress { get; set; }
    }
}
