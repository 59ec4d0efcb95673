/*
 * Notification wrapping a ProcessingError, routed by PipeConnection to its error callback.
 */
namespace SolvaRio.Authentication.SDK.Communication
{
    public class ProcessingErrorNotification : INotification
    {
        public ProcessingError ProcessingError { get; set; }
    }
}
