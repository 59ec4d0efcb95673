using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using SELVARIA.Shared;

namespace DalviVia.Screening.WebClient.Interaction
{
    /// <summary>
    /// The person to screen, taken from a scanned card, and the ids of the services to run.
    /// Dates go as yyyy-MM-dd; a field the card lacks goes as null.
    /// </summary>
    public class CheckRequest
    {
        /// <summary>
        /// With the invariant culture, 5 March 1990 always goes as "1990-03-05", whatever the
        /// machine's culture or calendar.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Services starts empty rather than null, so it serializes as [] and callers can add to
        /// it.
        /// </summary>
        public CheckRequest()
        {
            Services = new List<string>();
        }

        /// <summary>
        /// The card's person, address and document, to be checked by the given services (blank ids
        /// are left out).
        /// </summary>
        public CheckRequest(Card card, IEnumerable<string> services)
        {
            // Null services count as none. Ids are trimmed and blank ones dropped; duplicates
            // stay. For example, [" a ", "", null] gives ["a"].
            Services = (services ?? Enumerable.Empty<string>())
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => x.Trim())
                .ToList();
            // The card must not be null; its fields are read without a check.
            FirstName = Value(card.FirstName);
            MiddleName = Value(card.MiddleName);
            LastName = Value(card.LastName);
            DateOfBirth = Date(card.Birthdate);
            Gender = Value(card.Gender);
            // The first address line wins; the single Address field is used only when that line is
            // blank.
            Street1 = Value(card.AddressLine1) ?? Value(card.Address);
            Street2 = Value(card.AddressLine2);
            City = Value(card.City);
            State = Value(card.JurisdictionCodeAbbr);
            ZipCode = Value(card.PostalCode);
            Country = Value(card.Country);
            DocumentNumber = Value(card.Number);
            DocumentType = Value(card.DocType);
            IssueDate = Date(card.IssueDate);
            ExpirationDate = Date(card.ExpirationDate);
        }

        [JsonProperty("services")]
        public List<string> Services { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("middleName")]
        public string MiddleName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("dateOfBirth")]
        public string DateOfBirth { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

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

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("documentNumber")]
        public string DocumentNumber { get; set; }

        [JsonProperty("documentType")]
        public string DocumentType { get; set; }

        [JsonProperty("issueDate")]
        public string IssueDate { get; set; }

        [JsonProperty("expirationDate")]
        public string ExpirationDate { get; set; }

        /// <summary>
        /// Blank or whitespace text becomes null, so the field goes as JSON null rather than "".
        /// </summary>
        private static string Value(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? null : text.Trim();
        }

        private static string Date(DateTime? date)
        {
            return date?.ToString(DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
