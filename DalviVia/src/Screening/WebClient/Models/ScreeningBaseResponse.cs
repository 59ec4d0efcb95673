/*
 * Holds the raw answer text of a screening response as one settable string.
 */
namespace DalviVia.Screening.WebClient.Models
{
    public class ScreeningBaseResponse
    {
        public string RawAnswer { get; set; }
    }
}
