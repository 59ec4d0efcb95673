/*
 * Wraps one named pipe, as server or client, that carries text messages. Each message is framed as
 * a 4-byte character count followed by the UTF-16 bytes. Init opens or accepts the connection
 * asynchronously, and once connected, a pipe that can read starts a long-running listener task
 * that decodes frames in a loop and hands each string to the onData callback. Write sends one
 * frame and blocks until the peer has drained it. A pipe created with PipeDirection.Out has no
 * listener, cancellation source or callback, so only Write applies to it.
 */
using System;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DalviVia.WF.Logging;

namespace DalviVia.Readers.Core.Interaction {
    class ReaderPipes : IDisposable {
        readonly string _pipeName;
        readonly PipeDirection _dir;
        readonly bool _serverMode;
        /// <summary>
        /// Receives each decoded message, and its return value is ignored. It is set only when the
        /// direction includes reading.
        /// </summary>
        Func<string, object> OnData;

        PipeStream _pipe;

        Task Listener;
        /// <summary>
        /// Its token bounds each wait in ReadAll. A cancel surfaces as OperationCanceledException,
        /// which Listening logs before it stops. It is null for Out pipes.
        /// </summary>
        CancellationTokenSource tokenSource;
        /// <summary>
        /// Set in the connection continuation from the pipe's IsConnected, and stays false until
        /// that continuation runs.
        /// </summary>
        public bool Connected { get; private set; }

        public ReaderPipes(string pipeName, bool serverMode, PipeDirection dir, Func<string, object> onData = null) {
            _pipeName = pipeName;
            _dir = dir;
            _serverMode = serverMode;
            if (dir != PipeDirection.Out) {
                tokenSource = new CancellationTokenSource();
                // Created but not started. InitServer or InitClient start it only after a
                // connection, so no read is attempted on an unconnected pipe.
                Listener = new Task(Listening, tokenSource.Token, TaskCreationOptions.LongRunning);
                OnData = onData;
            }
        }

        /// <summary>
        /// Returns the connection task, or null if creating the pipe or starting the wait throws
        /// synchronously; that exception is logged, not rethrown. Await the task before relying on
        /// Connected.
        /// </summary>
        public Task Init() {
            try {
                if (_serverMode) return InitServer();
                else return InitClient();
            } catch (Exception ex) {
                GlobalLogger.Instance.Exception(ex);
                return null;
            }
        }

        Task InitServer() {
            // At most one server instance may exist for this name. Byte mode means message
            // boundaries come from the length prefix, not from the pipe.
            _pipe = new NamedPipeServerStream(_pipeName, _dir, 1, PipeTransmissionMode.Byte);
            return (_pipe as NamedPipeServerStream).WaitForConnectionAsync()
                .ContinueWith((task) => {
                    // IsCompleted is also true for faulted or cancelled waits, so Connected is
                    // taken from the pipe itself rather than from the task outcome.
                    if (task.IsCompleted) {
                        Connected = _pipe.IsConnected;
                        if (Connected && _dir != PipeDirection.Out) {
                            Listener.Start();
                        }
                    }
                });
        }

        Task InitClient() {
            // "." is the local machine, so the client connects to a server of the same name on
            // this computer.
            _pipe = new NamedPipeClientStream(".", _pipeName, _dir);

            // With no timeout given, ConnectAsync keeps waiting until a server with this name
            // appears.
            return (_pipe as NamedPipeClientStream).ConnectAsync()
                .ContinueWith((task) => {
                    if (task.IsCompleted) {
                        try {
                            Connected = _pipe.IsConnected;
                            if (Connected && _dir != PipeDirection.Out) {
                                Listener.Start();
                            }
                        } catch (Exception ex) {
                            MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
                        }
                    }
                });
        }

        public void Dispose() {
            try {
                _pipe.Dispose();
                if (_dir != PipeDirection.In) {
                    Listener?.Dispose();
                    tokenSource?.Dispose();
                }
            } catch (Exception ex) {
                GlobalLogger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Runs on the listener task and reads frames until the pipe can no longer read or the peer
        /// closes (ReadAll sees a 0-byte read), then returns. Any other exception is shown in a
        /// message box and logged.
        /// </summary>
        void Listening() {
            try {
                while (true) {
                    if (!_pipe.CanRead) return;
                    string message;
                    if (_serverMode) message = Read((NamedPipeServerStream)_pipe);
                    else message = Read((NamedPipeClientStream)_pipe);
                    if (message == null) return;
                    OnData?.Invoke(message);
                }
            } catch (OperationCanceledException) {
                GlobalLogger.Instance.Info("GemaltoReaderServer: ListenDataPipe: Canceled");
            } catch (Exception ex) {
                MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
                GlobalLogger.Instance.Exception(ex);
            }
        }

        string Read(NamedPipeServerStream pipe) {
            byte[] messageSizeBytes = new byte[4];
            if (!ReadAll(messageSizeBytes)) return null;
            // The prefix is a UTF-16 character count in the machine's byte order, so the body is
            // twice as long: a prefix of 4 for "Exit" means 8 bytes follow.
            byte[] messageBytes = new byte[BitConverter.ToInt32(messageSizeBytes, 0) * 2];
            if (!ReadAll(messageBytes)) return null;
            return Encoding.Unicode.GetString(messageBytes);
        }

        string Read(NamedPipeClientStream pipe) {
            byte[] messageSizeBytes = new byte[4];
            if (!ReadAll(messageSizeBytes)) return null;
            byte[] messageBytes = new byte[BitConverter.ToInt32(messageSizeBytes, 0) * 2];
            if (!ReadAll(messageBytes)) return null;
            return Encoding.Unicode.GetString(messageBytes);
        }

        /// <summary>
        /// Loops because one pipe read may return fewer bytes than requested. Returns false on a
        /// 0-byte read, meaning the other end closed, and the partly filled buffer is then dropped.
        /// </summary>
        bool ReadAll(byte[] buffer) {
            int offset = 0;
            while (offset < buffer.Length) {
                Task<int> read = _pipe.ReadAsync(buffer, offset, buffer.Length - offset);
                // Blocks the listener thread, and a cancelled token throws
                // OperationCanceledException here.
                read.Wait(tokenSource.Token);
                if (read.Result == 0) return false;
                offset += read.Result;
            }
            return true;
        }

        public void Write(string txt) {
            // Silently drops the message if the pipe cannot write, as with an In-only pipe.
            if (!_pipe.CanWrite) return;
            if (_serverMode) Write((NamedPipeServerStream)_pipe, txt);
            else Write((NamedPipeClientStream)_pipe, txt);
        }

        void Write(NamedPipeServerStream pipe, string txt) {
            // txt.Length counts UTF-16 code units, which matches what Read multiplies by 2:
            // "ScanReady" sends 9, then 18 bytes.
            byte[] dataSizeBufffer = BitConverter.GetBytes(txt.Length);
            pipe.Write(dataSizeBufffer, 0, dataSizeBufffer.Length);
            byte[] messageBuffer = Encoding.Unicode.GetBytes(txt);
            pipe.Write(messageBuffer, 0, messageBuffer.Length);
            // Blocks until the peer has read every byte sent.
            pipe.WaitForPipeDrain();
        }

        void Write(NamedPipeClientStream pipe, string txt) {
            byte[] dataSizeBufffer = BitConverter.GetBytes(txt.Length);
            pipe.Write(dataSizeBufffer, 0, dataSizeBufffer.Length);
            byte[] messageBuffer = Encoding.Unicode.GetBytes(txt);
            pipe.Write(messageBuffer, 0, messageBuffer.Length);
            pipe.WaitForPipeDrain();
        }

        public void WriteAsync(string txt) {
        }
    }
}
