/*
 * Hosts the server end of an outbound, byte-mode named pipe and writes text lines to whichever
 * client connects. InitAsync or Init creates the pipe and waits for a client. A StreamWriter with
 * AutoFlush is created only after that connection, so Write and WriteLineAsync do nothing until
 * then. Dispose closes the pipe and clears it, after which Connected reports false.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using DalviVia.WF.Logging;

namespace DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Command
{
    public class PipeServer : IDisposable
    {
        #region fields & props
        /// <summary>
        /// Fixed name that the client must open to receive commands.
        /// </summary>
        private readonly string _pipeName = "SolvaRio.Reader.Command";

        private NamedPipeServerStream _pipe;
        private StreamWriter _swriter;

        /// <summary>
        /// False before initialisation, after Dispose, and once the client has gone.
        /// </summary>
        public bool Connected => _pipe?.IsConnected ?? false;

        #endregion

        public Task InitAsync()
        {
            try
            {
                // Up to two server instances may exist under this name at once.
                _pipe = new NamedPipeServerStream(
                _pipeName,
                PipeDirection.Out,
                2,
                PipeTransmissionMode.Byte
                );
                // The returned task is the continuation, so waiting on it also waits for the
                // writer to be created. It runs whether or not the connection wait succeeded.
                return _pipe.WaitForConnectionAsync()?.ContinueWith(task =>
                {
                    try
                    {
                        // Dispose may have cleared _pipe while the wait was pending.
                        if (_pipe == null)
                        {
                            GlobalLogger.Instance.Error("ReaderHost:CommandPipeServer: pipe = null");
                            return;
                        }

                        _swriter = new StreamWriter(_pipe);
                        // AutoFlush sends each line to the client at once, without an explicit
                        // Flush.
                        _swriter.AutoFlush = true;
                    }
                    catch (Exception e)
                    {
                        GlobalLogger.Instance.Exception(e);
                    }
                });
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                // A null task tells the caller no pipe was created.
                return null;
            }
            
        }

        /// <summary>
        /// Blocking variant: returns only after a client connects, and allows a single server
        /// instance.
        /// </summary>
        public void Init()
        {
            try
            {
                _pipe = new NamedPipeServerStream(
            _pipeName,
            PipeDirection.Out,
            1,
            PipeTransmissionMode.Byte
            );
                _pipe.WaitForConnection();

                if (Connected)
                {
                    _swriter = new StreamWriter(_pipe);
                    _swriter.AutoFlush = true;
                }
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
            
        }

        public void Dispose()
        {
            try
            {
                _pipe?.Dispose();
                _pipe = null;
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
            
        }
        /// <summary>
        /// Until a client has connected, or if writer setup failed, _swriter is null and the text
        /// is dropped.
        /// </summary>
        public void Write(string txt)
        {
            _swriter?.WriteLine(txt);
        }

        /// <summary>
        /// Starts the write and returns at once; the write task is not observed, so its errors are
        /// not reported here.
        /// </summary>
        public void WriteLineAsync(string txt)
        {
            _swriter?.WriteLineAsync(txt);
        }
    }
}
