/*
 * Describes one person returned by a check: name, birth data, address, photo link and offenses,
 * read from camelCase JSON keys. It also has fields for results that only some services send,
 * which stay null when their key is absent. DldvResult is read from the JSON key
 * "DriverLicenseVerificationResult" and IdentityFraudResult from "VerificationResult".
 */
using DalviVia.Screening.WebClient.Models.IdentityFraud;
using Newtonsoft.Json;

namespace DalviVia.Screening.WebClient.Models
{
    public class Profile
    {
        [JsonProperty("internalId")]
        public string InternalId { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("middleName")]
        public string MiddleName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Holds one string, not a list, and it is not parsed into a date.
        /// </summary>
        [JsonProperty("dateOfBirths")]
        public string DateOfBirths { get; set; }

        [JsonProperty("street1")]
        public string Street1 { get; set; }

        [JsonProperty("street2")]
        public string Street2 { get; set; }
        
        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("county")]
        public string County { get; set; }
        
        [JsonProperty("photoUrl")]
        public string PhotoUrl { get; set; }

        /// <summary>
        /// Null when the JSON has no "offenses" key.
        /// </summary>
        [JsonProperty("offenses")]
        public Offense[] Offenses { get; set; }

        /// <summary>
        /// Source has no JsonProperty attribute, so Newtonsoft fills it only from a key matching
        /// the property name.
        /// </summary>
        public string Source { get; set; }

        // DUCPT/PATRIOT
        public string Country { get; set; }
        /// <summary>
        /// Country and CountryCode also depend on matching by property name.
        /// </summary>
        public string CountryCode { get; set; }

        // DLDV
        [JsonProperty("DriverLicenseVerificationResult")]
        public DriverLicenseVerificationResult DldvResult { get; set; }

        // IdentityFraud
        [JsonProperty("VerificationResult")]
        public VerificationResult IdentityFraudResult { get; set; }
    }
}
