using System;
using System.Net.Http.Headers;

namespace DalviVia.Screening.WebClient
{
    /// <summary>
    /// The two headers every screening call carries: the customer token and the API version.
    /// Both return the headers, so the calls can be chained.
    /// </summary>
    public static class HttpRequestHeadersExtensions
    {
        /// <summary>
        /// The authorization scheme of the customer token.
        /// </summary>
        public const string GuidScheme = "Guid";

        /// <summary>
        /// The header that names the API version a request is written for.
        /// </summary>
        public const string ApiVersionHeader = "api-version";

        /// <summary>
        /// Sends the customer token as "Authorization: Guid &lt;token&gt;". A token that reads as a
        /// GUID goes in its plain form (lower case, with dashes); any other text goes as it is, and
        /// no token sends no Authorization header, so the service answers 401 to both.
        /// </summary>
        public static HttpRequestHeaders GuidAuthentication(this HttpRequestHeaders headers, string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                headers.Authorization = null;
                return headers;
            }

            string value = Guid.TryParse(token, out Guid guid) ? guid.ToString("D") : token.Trim();
            headers.Authorization = new AuthenticationHeaderValue(GuidScheme, value);
            return headers;
        }

        /// <summary>
        /// Sends the API version as the "api-version" header, replacing any earlier value.
        /// </summary>
        public static HttpRequestHeaders SetAPIVersion(this HttpRequestHeaders headers, string version)
        {
            headers.Remove(ApiVersionHeader);
            headers.TryAddWithoutValidation(ApiVersionHeader, version);
            return headers;
        }
    }
}
