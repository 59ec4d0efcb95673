/*
 * Turns reader events into messages on the outbound data pipe. Each On method wraps its payload in
 * a ReaderTransferObject whose Key names the event, serialises it with Json.NET and writes it as
 * one line through PipeClient. Connection setup and disposal go straight to that client. Init or
 * InitAsync must therefore have connected before any event is sent, or the line is dropped.
 */
using DalviVia.Readers.Core;
using DalviVia.Readers.Core.Interaction;
using DalviVia.WF.Logging;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace DalviVia.Readers.GemaltoPageReader.Process.DataInteraction.Data
{
    internal class PipeDataSender : IDisposable
    {
        private readonly PipeClient client;
        internal bool Connected => client.Connected;

        internal PipeDataSender()
        {
            client = new PipeClient();
        }

        public void Init() => client.Init();
        public Task InitAsync() => client.InitAsync();
        public void Dispose() => client.Dispose();
                
        /// <summary>
        /// Json.NET's default formatting adds no line breaks and escapes those inside strings, so
        /// each message occupies exactly one line on the pipe.
        /// </summary>
        public void HandleData(string txt) => client.WriteLine(txt);

        internal void OnScanStarted()
        {
            try
            {
                // Events without a payload send an empty string as Data, not null.
                var transferObj = new ReaderTransferObject() { Key = "ScanStarted", Data = string.Empty };
                var dataStr = JsonConvert.SerializeObject(transferObj);
                HandleData(dataStr);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
            }            
        }

        internal void OnScanReady(ScanRawResult result)
        {
            try
            {
                // The whole scan result object is serialised into this single message, however
                // large it is.
                var transferObj = new ReaderTransferObject() { Key = "ScanReady", Data = result };
                var dataStr = JsonConvert.SerializeObject(transferObj);
                HandleData(dataStr);
            }
            catch (Exception ex)
            {
                // The log entry is tagged with the method name so serialisation failures of large
                // results can be told apart.
                GlobalLogger.Instance?.Exception(ex, "OnScanReady");
            }            
        }

        internal void OnReaderReady(ReaderType type)
        {
            try
            {
                // The key sent is "ConnectedToReader", which differs from the method name; the
                // reader type travels as Data.
                var transferObj = new ReaderTransferObject() { Key = "ConnectedToReader", Data = type };
                var dataStr = JsonConvert.SerializeObject(transferObj);
                HandleData(dataStr);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
            }
        }

        internal void OnError(string err)
        {
            try
            {
                // The error text travels as Data. Serialisation failures are logged here, and
                // write failures are logged inside PipeClient, so neither one throws.
                var transferObj = new ReaderTransferObject() { Key = "Error", Data = err };
                var dataStr = JsonConvert.SerializeObject(transferObj);
                HandleData(dataStr);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
            }
        }

        internal void OnEndListening()
        {
            try
            {
                // Like ScanStarted, this event carries an empty string as Data.
                var transferObj = new ReaderTransferObject() { Key = "EndListening", Data = string.Empty };
                var dataStr = JsonConvert.SerializeObject(transferObj);
                HandleData(dataStr);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
            }            
        }
    }
}
