/*
 * Sends an encrypted package to the collection service and turns the reply into a status text.
 * UploadLogs base64-encodes the bytes into an UploadLogsRequest JSON body, posts it synchronously
 * to the configured URL with a bearer header, and reads the reply as a flat string dictionary. A
 * referenceId becomes "RefID" plus the id; otherwise the message field or the raw body is
 * returned. Failures are logged and mapped to fixed error texts, so the method returns a string
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;

using DalviVia.WF.Logging;
using Newtonsoft.Json;

namespace DalviVia.DocumentCollector.Online
{
    public sealed class CloudService
    {
        public static string UploadLogs(byte[] fileBytes, DateTime scanTime, string lic)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    using (var httpRequestMessage = new HttpRequestMessage { RequestUri = new Uri(AssemblySettings.Default.CollectionServiceUrl), Method = HttpMethod.Post })
                    {
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "YOUR_API_TOKEN");
                        // scanTime is formatted with the invariant culture so the service sees the
                        // same date layout on every machine.
                        var jsonRequestBody = JsonConvert.SerializeObject(new UploadLogsRequest { FileBase64String = Convert.ToBase64String(fileBytes), ProductName = "WizzForms Desktop", ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(), ScannerData = scanTime.ToString(System.Globalization.CultureInfo.InvariantCulture) });
                        httpRequestMessage.Content = new StringContent(jsonRequestBody, Encoding.UTF8, "application/json");
                        // .Result blocks until the reply arrives; a failed send surfaces as an
                        // AggregateException, handled below.
                        var httpResponseMessage = httpClient.SendAsync(httpRequestMessage).Result;
                        var content = httpResponseMessage.Content.ReadAsStringAsync();

                        var json = JsonConvert.DeserializeObject<Dictionary<string, string>>(content.Result);

                        if (json.ContainsKey("referenceId"))
                        {
                            return "RefID" + json["referenceId"];
                        }
                        else
                        {
                            if (json.ContainsKey("message"))
                            {
                                return json["message"];
                            }
                            else
                            {
                                return content.Result;
                            }
                        }
                    }
                }
            }
            catch (AggregateException ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "UploadLogs");
                // An inner HttpRequestException means the request itself failed, for example with
                // no connection, so the text points at the network.
                if (ex.InnerException is HttpRequestException)
                {
                    return "Cannot upload diagnostic data. Check your internet connection";
                }
                else
                {
                    return "Cannot upload diagnostic data.";
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "UploadLogs");
                return "Cannot upload diagnostic data.";
            }
        }
    }
}
