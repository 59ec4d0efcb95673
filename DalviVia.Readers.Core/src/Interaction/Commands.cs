/*
 * String constants for messages over the reader pipes, each equal to its own name. The DataSignals
 * values are the Key strings that ReaderTransferJsonConverter switches on to decide how to read
 * Data.
 */
namespace DalviVia.Readers.Core.Interaction
{
    public static class Commands
    {
        public const string ConnectReader = "ConnectReader";
        public const string DisconnectReader = "DisconnectReader";
        public const string ReleaseDocument = "ReleaseDocument";
        public const string LedSignal = "LedSignal";
        public const string Calibrate = "Calibrate";
        public const string ScanResult = "ScanResult";
        public const string Exit = "Exit";
    }

    public static class DataSignals
    {
        public const string ScanStarted = "ScanStarted";
        public const string ScanReady = "ScanReady";
        public const string ConnectedToReader = "ConnectedToReader";
        public const string Error = "Error";
        public const string EndListening = "EndListening";
    }
}
