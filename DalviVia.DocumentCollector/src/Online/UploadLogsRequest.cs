/*
 * Describes the JSON body that CloudService posts, with JsonProperty giving each field its
 * camel-case name. Most string fields default to empty, so they are sent as "" rather than null
 * when left unset; FileBase64String and UtilityData have no default.
 */
using Newtonsoft.Json;

namespace DalviVia.DocumentCollector.Online
{
    internal class UploadLogsRequest
    {
        [JsonProperty("fileBase64String")]
        public string FileBase64String { get; set; }
        [JsonProperty("licenseId")]
        public string LicenseId { get; set; } = "";
        [JsonProperty("productName")]
        public string ProductName { get; set; } = "";
        [JsonProperty("productVersion")]
        public string ProductVersion { get; set; } = "";
        [JsonProperty("comment")]
        public string Comment { get; set; } = "";
        [JsonProperty("scannerData")]
        public string ScannerData { get; set; } = "";
        [JsonProperty("utilityData")]
        public string UtilityData { get; set; }
    }
}
