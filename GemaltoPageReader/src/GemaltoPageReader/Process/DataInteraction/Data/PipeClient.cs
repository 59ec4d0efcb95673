/*
 * Sends text lines to a local, outbound-only named pipe. Init or InitAsync connects and wraps the
 * pipe in an auto-flushing writer. WriteLine then sends one line under a lock and blocks until the
 * reading side has taken all of it. Dispose closes the pipe.
 */
using DalviVia.WF.Logging;
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace DalviVia.Readers.GemaltoPageReader.Process.DataInteraction.Data
{
    internal class PipeClient : IDisposable
    {
        private readonly string _pipeName = "SolvaRio.Reader.Data";

        private NamedPipeClientStream _pipe;
        private StreamWriter _swriter;
        private readonly object _writeLock = new object();

        public bool Connected => _pipe?.IsConnected ?? false;

        private readonly CancellationTokenSource tokenSource = new CancellationTokenSource();
        
        public void Init()
        {
            try
            {
                _pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out);
                // Connect with no timeout blocks until the server end of the pipe exists.
                _pipe.Connect();
                
                _swriter = new StreamWriter(_pipe);
                // AutoFlush pushes each line into the pipe as it is written, so WaitForPipeDrain
                // in WriteLine has those bytes to wait on.
                _swriter.AutoFlush = true;
            }
            catch (Exception ex)
            {                
                GlobalLogger.Instance?.Exception(ex);
            }
        }

        public Task InitAsync()
        {
            try
            {
                _pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out);
                // The continuation runs whether or not connecting succeeded, so the returned task
                // completes either way and Connected tells the outcome.
                return _pipe.ConnectAsync()
                    .ContinueWith((t) => {
                                        try
                                        {
                                            _swriter = new StreamWriter(_pipe);
                                            _swriter.AutoFlush = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            GlobalLogger.Instance?.Exception(ex);
                                        }
                                    });
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
                // Null is returned instead of a task when the pipe cannot be created.
                return null;
            }
        }

        public void Dispose()
        {            
            try
            {
                // Only the pipe is disposed; the writer over it is not disposed separately.
                _pipe.Dispose();
                _pipe = null;
                tokenSource?.Dispose();
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
            }
        }

        public void WriteLine(string txt)
        {
            try
            {
                // Before a connection exists _swriter is null, so the line is dropped.
                // _pipe.WaitForPipeDrain then throws, and that is logged.
                // The connect task and the SDK's thread write at once; one line is written at a time.
                lock (_writeLock) _swriter?.WriteLine(txt);
                // This blocks until the server has read every byte written so far, so a slow
                // reader stalls the caller here.
                _pipe.WaitForPipeDrain();
            }
            catch (Exception ex)
            {
                // The logged message carries the failed line, or a fixed note when the line was
                // null.
                GlobalLogger.Instance?.Exception(ex, txt ?? "WriteLineAsync: no txt");
            }
        }
    }
}
