using System;

namespace DalviVia.Screening.WebClient
{
    /// <summary>
    /// Raised by ScreeningClient for any failed call; the message is the text shown to the user
    /// (the status-code message, the network message or the underlying error's text).
    /// </summary>
    [Serializable]
    public class ScreeningException : Exception
    {
        /// <summary>
        /// A failure described by the given user-facing text.
        /// </summary>
        public ScreeningException(string message)
            : base(message)
        {
        }
    }
}
