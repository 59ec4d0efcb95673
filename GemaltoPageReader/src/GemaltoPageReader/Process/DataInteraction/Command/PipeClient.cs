/*
 * Receives text commands over a local, inbound-only named pipe and passes each line to the
 * callback given to the constructor. The constructor only builds the listener task. Init or
 * InitAsync must connect first, and the task is started only once the pipe reports itself
 * connected. The listener then reads line by line on its own long-running thread until the token
 * is cancelled, the stream ends or a read fails. Dispose cancels the token and closes the pipe,
 * which ends the loop.
 */
using DalviVia.WF.Logging;
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace DalviVia.Readers.GemaltoPageReader.Process.DataInteraction.Command
{
    internal class PipeClient : IDisposable
    {
        private readonly string _pipeName = "SolvaRio.Reader.Command";

        private readonly Task Listener;
        private readonly CancellationTokenSource _tokenSource;
        /// <summary>
        /// Called once for each received line, on the listener thread; its bool result is ignored.
        /// </summary>
        private readonly Func<string, bool> OnData;

        private NamedPipeClientStream _pipe;
        private StreamReader _sreader;

        public bool Connected => _pipe?.IsConnected ?? false;

        public PipeClient(Func<string, bool> onData)
        {
            _tokenSource = new CancellationTokenSource();
            // The task is created unstarted and tied to the token. A Task can be started only
            // once, so a second successful connect on the same instance makes Start throw, and the
            // surrounding catch logs that.
            Listener = new Task(Listening, _tokenSource.Token, TaskCreationOptions.LongRunning);
            OnData = onData;
        }

        public void Init()
        {
            try
            {
                // The server name "." means the local machine, and this end can only read.
                _pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.In);
                // Connect with no timeout blocks until the server end of the pipe exists.
                _pipe.Connect();
                _sreader = new StreamReader(_pipe);

                if (this.Connected)
                    Listener.Start();
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
                DalviVia.UI.Message.Error("Cannot establish connection to the reader.", "Error");
            }            
        }

        public Task InitAsync()
        {
            try
            {
                _pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.In);
                // The continuation runs whether connecting succeeded, failed or was cancelled, so
                // the returned task completes in every case; callers learn the outcome from
                // Connected, not from the task.
                return _pipe.ConnectAsync(_tokenSource.Token)
                     .ContinueWith((t) => {
                         try
                         {
                             _sreader = new StreamReader(_pipe);
                             if (this.Connected)
                                 Listener.Start();
                         }
                         catch (Exception ex)
                         {
                             GlobalLogger.Instance?.Exception(ex);
                             DalviVia.UI.Message.Error("Cannot establish connection to the reader.", "Error");
                         }
                     });
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
                // Null is returned instead of a task when the pipe cannot be created, so a caller
                // awaiting the result has to check for null first.
                return null;
            }
        }

        public void Dispose()
        {
            try
            {
                // Nothing is cancelled or closed when the pipe was never connected or has already
                // dropped.
                if(!this.Connected) return;
                _tokenSource.Cancel();
                _pipe.Dispose();
                _pipe = null;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
            }
        }

        private void Listening()
        {
            try
            {
                while (!_tokenSource.IsCancellationRequested)
                {
                    var readLine = _sreader.ReadLineAsync();
                    // Waiting with the token lets Dispose interrupt a blocked read: the wait
                    // throws OperationCanceledException, which the empty catch below swallows.
                    readLine.Wait(_tokenSource.Token);
                    // At end of stream Result is null: the other end has closed, so listening ends.
                    if (readLine.Result == null) break;
                    OnData?.Invoke(readLine.Result);
                }
            }
            catch (OperationCanceledException) { }
            catch (AggregateException ag)
            {
                // A failed read surfaces as AggregateException from Wait. After a 150 ms pause it
                // is logged only while Program.Exit is false, so failures during shutdown are not
                // logged.
                Thread.Sleep(150);
                if (!DalviVia.Readers.Gemalto.PageReader.Process.Program.Exit)
                    GlobalLogger.Instance?.Exception(ag.InnerException, "Aggreagation Exception");
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
                DalviVia.UI.Message.Error("The connection to the reader has been disrupted", "Error");
            }
        }
    }
}
