/*
 * Calls the screening web API synchronously through one static HttpClient that every instance
 * shares. Each public method passes a relative path, an HTTP method and an optional body to
 * InvokeJson. InvokeJson joins the path to BaseUrl, sends the body as JSON, adds the Token and API
 * version headers, blocks until the reply arrives, and deserializes a 200 reply into the requested
 * type. Errors during the send or the read come back as a ScreeningException, whose text
 * GetExceptionInfo chooses from the status code. ValidateToken sends the same services request
 * itself and returns a bool instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using DalviVia.Screening.WebClient.Interaction;
using Newtonsoft.Json;
using DalviVia.Online.Utils;
using DalviVia.WF.Logging;

namespace DalviVia.Screening.WebClient
{
    public class ScreeningClient
    {

        /// <summary>
        /// The service's address, ending with "/"; DalviVia.Screening sets it from its
        /// ScreeningServiceUrl setting.
        /// </summary>
        public string BaseUrl { get; set; } = "https://screening.service.example/";
        private const string DebugBaseUrl = "https://screening.service.example/";
        private const string Api = "api/";

        /// <summary>
        /// Sent with every request through SetAPIVersion, and exposed read-only through ApiVersion.
        /// </summary>
        private const string ApiVersionConst = "1.0";

        // Use the single instance of HttpClient connections (avoid 'socket exhaustion')
        private static HttpClient client = new HttpClient();

        /// <summary>
        /// Read again on every request, so a new value applies from the next call onward.
        /// </summary>
        public string Token { get; set; }
        public string ApiVersion { get { return ApiVersionConst; } }


        #region Customer Methods

        /// <summary>
        /// Provides available Screening services
        /// </summary>
        public List<AvailableServicesResponse> GetCustomerServices()
        {
            return InvokeJson<List<AvailableServicesResponse>>("api/Customer/Services", HttpMethod.Get);
        }
        /// <summary>
        /// Establishes a new set of screening services to be used in the context of an existing Customer account in the ID Screening system.
        /// </summary>
        public ServicesResponse SetCustomerServices(List<Service> services)
        {
            // The list is sent as the JSON body of the POST.
            return InvokeJson<ServicesResponse>("api/Customer/Services", HttpMethod.Post, services);
        }

        /// <summary>
        /// Checks authorization api key
        /// </summary>
        public bool ValidateToken()
        {
            // Does not go through InvokeJson, so it skips the Internet check and never throws. Any
            // exception is logged and the method returns false.
            try
            {
                var apiUrl = BaseUrl + "api/Customer/Services";
                var message = new HttpRequestMessage()
                {
                    RequestUri = new Uri(apiUrl),
                    Method = HttpMethod.Get
                };
                using (HttpRequestMessage request = message)
                {
                    string token = this.Token;
                    request.Headers.GuidAuthentication(token).SetAPIVersion(ApiVersion);

                    var task = client.SendAsync(request);
                    // .Result blocks until the reply arrives. A send failure shows up here as an
                    // AggregateException and is caught below.
                    var response = task.Result;

                    HttpStatusCode code = response.StatusCode;
                    var resultAsString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // Returns true only for a 200 with a body that is not blank. A 200 with an
                    // empty body falls through and returns false.
                    if (!string.IsNullOrWhiteSpace(resultAsString))
                    {
                        return code == HttpStatusCode.OK;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                return false;
            }
        }
        #endregion


        #region Check
        /// <summary>
        /// Allows to start search for person.
        /// </summary>
        public List<CheckResponse> CheckPerson(CheckRequest request)
        {
            return InvokeJson<List<CheckResponse>>("api/Check", HttpMethod.Post, request);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Sends request to the server and receives the result as a Json string
        /// </summary>
        private T InvokeJson<T>(string url, HttpMethod method, object postJsonData = null)
        {
            // A missing connection throws here, before any request is built or sent.
            if (!InternetChecker.isInternetAvailable())
            {
                throw new ScreeningException("Network issue. Please check your Internet connection and try again.");
            }
            // new Uri runs before the try below. If the joined string is not an absolute URI, its
            // exception reaches the caller unwrapped.
            var apiUrl = BaseUrl + url;
            var message = new HttpRequestMessage()
            {
                RequestUri = new Uri(apiUrl),
                Method = method
            };

            // Disposing the message also disposes any StringContent attached to it.
            using (HttpRequestMessage request = message)
            {
                // A null body sends no content, as in the GET for services.
                if (postJsonData != null)
                {
                    string postData = JsonConvert.SerializeObject(postJsonData);
                    request.Content = new StringContent(postData, Encoding.UTF8, "application/json");
                }
                string token = this.Token;
                // Request
                try
                {
                    request.Headers.GuidAuthentication(token).SetAPIVersion(ApiVersion);

                    var task = client.SendAsync(request);
                    var result = task.Result;
                    HttpStatusCode code = result.StatusCode;
                    string reasonPhrase = result.ReasonPhrase;
                    string resultAsString = result.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // A 200 with a blank body goes to the else branch, where GetExceptionInfo's OK
                    // case supplies the message.
                    if (code == HttpStatusCode.OK && !string.IsNullOrWhiteSpace(resultAsString))
                    {
                        return JsonConvert.DeserializeObject<T>(resultAsString);
                    }
                    else
                    {
                        // This exception is caught by the catch below and rebuilt from its
                        // message, so callers still get the same text.
                        throw new ScreeningException(GetExceptionInfo(code, reasonPhrase));
                    }
                }
                catch (Exception ex)
                {
                    // Also wraps timeout, network and JSON errors. Only the message text is kept,
                    // not the original exception.
                    throw new ScreeningException(ex.Message);
                }
            }
        }
        /// <summary>
        /// Turns a status code into a two-line message for the user. Only the default branch adds
        /// the server's reason phrase: for example, a 403 with phrase "Forbidden" ends with
        /// "Additional info: Forbidden".
        /// </summary>
        private string GetExceptionInfo(HttpStatusCode code, string reasonPhrase)
        {
            switch (code)
            {
                // Reached only when a 200 arrives with a blank body.
                case HttpStatusCode.OK:
                    return "Can not process the result of the request from the service." + Environment.NewLine + "Please try again later or contact support.";
                case HttpStatusCode.Unauthorized:
                    return "Request failed authorization on the service." + Environment.NewLine + "Please check your authorization token.";
                case HttpStatusCode.BadRequest:
                    return "The service can not process the request." + Environment.NewLine + "Please try again later or contact support.";
                // A 404 is grouped with the gateway and availability codes and reported as a
                // temporary outage.
                case HttpStatusCode.NotFound:
                case HttpStatusCode.BadGateway:
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.GatewayTimeout:
                    return "Service temporarily unavailable." + Environment.NewLine + "Please try again later.";
                case HttpStatusCode.InternalServerError:
                    return "The Service cannot return the result because of an internal error." + Environment.NewLine + "Please try again later or contact support.";
                default:
                    return "The Service cannot return the result because of an internal error."
                        + Environment.NewLine + "Please try again later or contact support."
                        + Environment.NewLine + "Additional info: " + reasonPhrase;
            }
        }
        #endregion
    }
}
