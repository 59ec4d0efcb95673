/*
 * Receives JSON messages from the other end of the inbound data pipe and turns them into
 * callbacks. The data PipeServer reads lines on its own thread and passes each one to HandleData.
 * HandleData deserializes a ReaderTransferObject and, by its Key, raises OnScanStart, OnScan or
 * OnReadyConnected, logs an error, or stops listening. The owner sets the callback fields before
 * InitAsync; the server invokes them on a new task for each line.
 */
using System;
using System.Threading.Tasks;
using DalviVia.Readers.Core;
using DalviVia.Readers.Core.Interaction;
using DalviVia.WF.Logging;
using Newtonsoft.Json;

namespace DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Data
{
    class PipeDataReceiver : IDisposable
    {
        private readonly PipeServer _server;

        /// <summary>
        /// These are set by the owner before listening starts, and each one runs on a background
        /// task created per received line.
        /// </summary>
        internal Action OnScanStart;
        internal Action<ReaderType> OnReadyConnected;
        internal Action<ScanRawResult> OnScan;
        internal bool Connected => _server.Connected;
        internal PipeDataReceiver()
        {
            // HandleData becomes the server's per-line callback.
            _server = new PipeServer(HandleData);
        }


        public Task InitAsync()
        {
            return _server.InitAsync();
        }

        public void Init()
        {
            _server.InitAsync();
        }

        /// <summary>
        /// Cancels the read loop before closing the pipe, so the loop sees cancellation instead of
        /// reporting the closed stream as an error.
        /// </summary>
        public void Dispose()
        {
            _server.EndListening();
            _server.Dispose();
        }

        /// <summary>
        /// Returns null for empty input. Returns true once a message has been handled, including
        /// unknown keys, which are ignored. Returns false when parsing or a handler throws.
        /// </summary>
        public object HandleData(string data)
        {
            string key = null;
            try
            {
                if (string.IsNullOrEmpty(data))
                    return null;

                // Data must arrive as the typed payload each case tests for; a payload of any
                // other type makes that case do nothing.
                var transferObject = JsonConvert.DeserializeObject<ReaderTransferObject>(
                    data, new ReaderTransferJsonConverter());

                // Kept outside the switch so the catch block can name the message that failed.
                key = transferObject.Key;
                switch (transferObject.Key)
                {
                    case "ScanStarted":
                        OnScanStart?.Invoke();
                        break;
                    case "ScanReady":
                        if (!(transferObject.Data is ScanRawResult rawScan))
                            break;
                        OnScan?.Invoke(rawScan);
                        break;
                    case "ConnectedToReader":
                        if (!(transferObject.Data is ReaderType reader))
                            break;
                        OnReadyConnected?.Invoke(reader);
                        break;
                    // Error messages are only logged and raise no callback; a null Data here
                    // throws and is logged by the catch.
                    case "Error":
                        GlobalLogger.Instance.Error(transferObject.Data.ToString());
                        break;
                    // The other end can ask the host to stop reading; the loop exits at its next
                    // cancellation check.
                    case "EndListening":
                        _server.EndListening();
                        break;
                }
                return true;
            }
            catch (Exception e)
            {
                // The log names the parsed key when there is one; otherwise it shows at most the
                // first 20 characters of the raw line, so a long malformed payload is not logged
                // in full.
                string reference = key;
                if (string.IsNullOrEmpty(reference))
                    reference = data != null ? 
                        data.Length > 20 ? data.Substring(0, 20) : data
                        : "Empty";
                GlobalLogger.Instance.Exception(e, "Handle Data: " + reference);
                return false;
            }
        }
    }
}
