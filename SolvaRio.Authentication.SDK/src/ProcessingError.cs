namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// An error the host reported, or one the client met while talking to it.
    /// </summary>
    public class ProcessingError
    {
        public ProcessingError(string text, bool isCommunicationError)
        {
            Text = text;
            IsCommunicationError = isCommunicationError;
        }

        public string Text { get; }

        /// <summary>
        /// True when the error lies in the connection to the host, not in the processing.
        /// </summary>
        public bool IsCommunicationError { get; }
    }
}
