/*
 * Hosts the server end of the inbound data pipe and reads newline-delimited text from the
 * connected client on a long-running background task. InitAsync or Init waits for the client,
 * wraps the pipe in a StreamReader and starts the listener. Each line read goes to the onData
 * callback on its own task, so handlers may run concurrently and finish out of order. EndListening
 * cancels the shared token to stop the loop, and Dispose closes the pipe. The listener task is
 * created once in the constructor, and a Task can be started only once.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using DalviVia.WF.Logging;

namespace DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Data
{
    class PipeServer : IDisposable
    {
        private readonly Func<string, object> OnData;
        /// <summary>
        /// Created unstarted; it is started only after a client connects.
        /// </summary>
        private readonly Task Listener;
        /// <summary>
        /// One token for the instance's whole life: once EndListening cancels it, this server's
        /// loop cannot be resumed.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource;
        private readonly string _pipeName = "SolvaRio.Reader.Data";

        private NamedPipeServerStream _pipe;
        private StreamReader _sreader;

        public bool Connected => _pipe?.IsConnected ?? false;

        public PipeServer(Func<string, object> onData)
        {
            _tokenSource = new CancellationTokenSource();
            // LongRunning asks the scheduler for a dedicated thread, because the loop blocks on
            // each read for as long as the connection lasts.
            Listener = new Task(Listening, _tokenSource.Token,
            TaskCreationOptions.LongRunning);
            OnData = onData;
        }

        public Task InitAsync()
        {
            try
            {
                // The host only reads on this pipe; up to two server instances may share the name.
                _pipe = new NamedPipeServerStream(_pipeName, PipeDirection.In, 2);
                return _pipe.WaitForConnectionAsync()?.ContinueWith(task =>
                {
                    try
                    {
                        if (_pipe == null)
                        {
                            GlobalLogger.Instance.Error("ReaderHost:DataPipeServer: pipe = null");
                            return;
                        }

                        _sreader = new StreamReader(_pipe);
                        // The listener starts only if the client is still connected when the
                        // continuation runs.
                        if (Connected) Listener.Start();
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
                return null;
            }
        }

        public void Init()
        {
            try
            {
                _pipe = new NamedPipeServerStream(_pipeName, PipeDirection.In);
                _pipe.WaitForConnection();

                if (Connected)
                {
                    _sreader = new StreamReader(_pipe);
                    Listener.Start();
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

        public void EndListening()
        {
            // A read that is still pending is abandoned, because Wait(token) in the loop throws
            // OperationCanceledException.
            _tokenSource.Cancel();
        }

        /// <summary>
        /// Runs on the listener thread until cancellation, end of stream, or an error.
        /// </summary>
        private void Listening()
        {
            try
            {
                while (!_tokenSource.IsCancellationRequested)
                {
                    // ReadLineAsync yields null at end of stream: the other end has closed, so
                    // listening ends.
                    Task<string> readLine = _sreader.ReadLineAsync();
                    // Waiting with the token lets EndListening interrupt a read that is blocked on
                    // a silent client.
                    readLine.Wait(_tokenSource.Token);
                    if (readLine.Result == null) break;
                    // Each line costs at least 50 ms here, so at most about 20 lines per second
                    // are dispatched.
                    Thread.Sleep(50);
                    // A new task per line keeps the loop reading while a handler runs; the lambda
                    // captures this iteration's readLine, so each task receives its own line.
                    new Task(() => { OnData?.Invoke(readLine.Result); }).Start();

                }
            }
            catch (OperationCanceledException)
            {}
            catch (Exception e)
            {
                // After the pause, errors raised because EndListening cancelled the token are
                // returned quietly, and only other errors are logged.
                Thread.Sleep(100);
                if (_tokenSource.IsCancellationRequested)
                    return;
                GlobalLogger.Instance.Exception(e);
            }
        }
    }
}
