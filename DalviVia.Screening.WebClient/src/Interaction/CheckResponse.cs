/*
 * Holds one service's result of a person check, read by Newtonsoft.Json from camelCase keys: which
 * service ran, whether it succeeded, any error text, and the profiles it matched.
 */
using DalviVia.Screening.WebClient.Models;
using Newtonsoft.Json;

namespace DalviVia.Screening.WebClient.Interaction
{
    public class CheckResponse
    {
        [JsonProperty("serviceId")]
        public string ServiceId { get; set; }

        [JsonProperty("serviceName")]
        public string ServiceName { get; set; }

        [JsonProperty("serviceDescription")]
        public string ServiceDescription { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        /// <summary>
        /// Null when the JSON has no "profiles" key, so check it before looping.
        /// </summary>
        [JsonProperty("profiles")]
        public Profile[] Profiles { get; set; }
    }
}
