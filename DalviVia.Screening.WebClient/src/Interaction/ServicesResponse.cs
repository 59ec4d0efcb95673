/*
 * Models the reply to setting customer services (status and message from the base class, plus a
 * list of services) and the service entry that is sent in that request.
 */
using System.Collections.Generic;
using DalviVia.Screening.WebClient.Models;

namespace DalviVia.Screening.WebClient.Interaction
{
    public class ServicesResponse : ScreeningBaseResponse
    {
        public List<Service> Services { get; set; }
    }

    public class Service
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Name is read from the JSON key "friendlyName", not "name".
        /// </summary>
        [Newtonsoft.Json.JsonProperty("friendlyName")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }
    }
}
