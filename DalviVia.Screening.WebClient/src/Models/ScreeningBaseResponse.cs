/*
 * Holds an HTTP status code and a message, shared by the response types that inherit it.
 */
using System.Net;

namespace DalviVia.Screening.WebClient.Models
{
    public class ScreeningBaseResponse
    {
        public HttpStatusCode StatusCode { get; set; }

        public string Message { get; set; }
    }
}
