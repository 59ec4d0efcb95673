using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalviVia.Screening.WebClient.Models.IdentityFraud
{
    /// <summary>
    /// The identity-fraud service's verdict on a profile: a score per compared field and the
    /// named checks with their messages.
    /// </summary>
    public class VerificationResult
    {
        [JsonProperty("scores")]
        public List<VerificationScore> Scores { get; set; }

        [JsonProperty("matches")]
        public List<VerificationMatch> Matches { get; set; }
    }

    /// <summary>
    /// How well one field of the request matched the records, 0 to 100.
    /// </summary>
    public class VerificationScore
    {
        [JsonProperty("fieldName")]
        public string FieldName { get; set; }

        [JsonProperty("score")]
        public int Score { get; set; }
    }

    /// <summary>
    /// One named check, its message and its outcome as the service words it.
    /// </summary>
    public class VerificationMatch
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("match")]
        public string Match { get; set; }
    }
}
