namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// A processing stage the host reached (ProcessingStatusNotification). The program reads no
    /// detail of it.
    /// </summary>
    public class ProcessingStatus
    {
    }
}
