namespace SELVARIA.Shared.Eseek280
{
    /// <summary>
    /// Commands the program sends to the E-Seek M280 helper; Argument holds "path1;path2".
    /// </summary>
    public enum ClientEseekCommands
    {
        Version,
        Refresh,
        END_PROCESS,
        ALLOW_CAPTURE_IMAGE_MSR,
        ALLOW_CAPTURE_IMAGE_BARCODE,
        START_CAPTURE_IMAGE_MSR,
        START_CAPTURE_IMAGE_BARCODE
    }

    /// <summary>
    /// Messages of the helper: a reader to refresh, or a captured image (Argument in Base64).
    /// </summary>
    public enum ServerEseekCommands
    {
        RefreshReader1,
        RefreshReader2,
        CaptureImage
    }

    public class ClientMessage
    {
        public ClientEseekCommands Command { get; set; }
        public string Argument { get; set; }
    }

    public class ServerMessage
    {
        public ServerEseekCommands Command { get; set; }
        public string Argument { get; set; }
    }
}
