using Newtonsoft.Json;

namespace DalviVia.Screening.WebClient.Interaction
{
    /// <summary>
    /// One screening service offered to the customer, as listed by the customer services call.
    /// </summary>
    public class AvailableServicesResponse
    {
        /// <summary>
        /// The service's id, as sent back in the services of a check.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// The customer's subscription state as the service words it ("Active" once set by the
        /// set-services call, "Inactive" otherwise).
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Whether the service can be chosen at all.
        /// </summary>
        [JsonProperty("isAvailable")]
        public bool IsAvailable { get; set; }
    }
}
