/*
 * Notification wrapping a ProcessingStatus, routed by PipeConnection to its status callback.
 */
namespace SolvaRio.Authentication.SDK.Communication
{
    public class ProcessingStatusNotification : INotification
    {
        public ProcessingStatus ProcessingStatus { get; set; }
    }
}
