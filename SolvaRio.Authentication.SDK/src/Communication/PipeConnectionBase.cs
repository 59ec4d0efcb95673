/*
 * Base class for a reconnecting named-pipe endpoint that exchanges length-prefixed frames.
 * ConnectAsync starts a background loop. The loop has the subclass create and connect Pipe, raises
 * Connected, and reads frames until the pipe closes. It then raises Disconnected and retries after
 * one second until Stop or Dispose. Each frame is a 4-byte Int32 length followed by that many
 * payload bytes, and only the payload reaches the onRead callback. WriteAsync sends caller bytes
 * unchanged, one writer at a time.
 */
using System;
using System.IO.Pipes;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using SolvaRio.Authentication.SDK.Memory;

namespace SolvaRio.Authentication.SDK.Communication
{
    internal abstract class PipeConnectionBase : IDisposable
    {
        /// <summary>
        /// Awaited for every frame inside the read loop, so a slow callback delays reading the next
        /// frame.
        /// </summary>
        private readonly Func<Memory<byte>, ValueTask> _onRead;
        /// <summary>
        /// Created by the subclass in ConnectPipeCoreAsync and replaced on each reconnect; null
        /// between attempts.
        /// </summary>
        protected PipeStream Pipe;
        private bool _isActive;
        /// <summary>
        /// Holds raw pipe bytes: the length header, the payload, and any bytes of a following frame
        /// read in the same call.
        /// </summary>
        protected PooledMemory<byte> ReadBuffer;
        protected PooledMemory<byte> WriteBuffer;
        /// <summary>
        /// Admits one WriteAsync at a time, since all writers share WriteBuffer and the pipe.
        /// </summary>
        private readonly SemaphoreSlim _writeSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The read size caps one frame at readBufferSize − 4 payload bytes.
        /// </summary>
        public PipeConnectionBase(Func<Memory<byte>, ValueTask> onRead, int readBufferSize = 1024 * 1024 * 4)
        {
            _onRead = onRead;
            ReadBuffer = new PooledMemory<byte>(readBufferSize);
            WriteBuffer = new PooledMemory<byte>(readBufferSize);
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<Exception> ExceptionReceived;

        public void Dispose()
        {
            _isActive = false;
            Pipe?.Dispose();
            // The pipe is disposed first so a pending read or wait can end; then the loop gets up
            // to two seconds to finish. Unwrap is needed because StartNew with an async lambda
            // returns Task<Task>.
            task?.Unwrap().Wait(TimeSpan.FromSeconds(2));
            task = null;
            ReadBuffer?.Dispose();
            WriteBuffer?.Dispose();
        }

        public void Stop()
        {
            // Only clears the flag: the loops exit at their next check, but a pending read or wait
            // is not interrupted and the pipe stays open.
            _isActive = false;
        }

        /// <summary>
        /// Subclasses create Pipe and wait for it to connect here; the base version returns at once
        /// with Pipe still null.
        /// </summary>
        protected virtual Task ConnectPipeCoreAsync(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        private Task<Task> task;

        public async Task ConnectAsync(bool isWaitForConnection = true, CancellationToken cancellationToken = default)
        {
            _isActive = true;
            // Set once the first wait ends, so reconnects do not complete the already completed
            // source again.
            bool firstSetFlag = false;
            var tcs = isWaitForConnection ? new TaskCompletionSource<int>() : null;

            task = Task.Factory.StartNew(async () =>
            {
                while (_isActive)
                {
                    try
                    {
                        // Each pass starts from a fresh pipe; the previous one is disposed even
                        // after a clean disconnect.
                        Pipe?.Dispose();
                        Pipe = null;

                        if (!_isActive || cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        await ConnectPipeCoreAsync(cancellationToken);

                        Connected?.Invoke(this, EventArgs.Empty);

                        if (!firstSetFlag)
                        {
                            tcs?.SetResult(1);
                        }

                        await RunReadLoopAsync(cancellationToken);

                        Disconnected?.Invoke(this, EventArgs.Empty);

                        // Cancelling the token ends this pause, and the next pass then breaks out.
                        await Task.Delay(1000, cancellationToken);
                    }
                    catch (TaskCanceledException)
                    {
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception exception)
                    {
                        if (_isActive)
                        {
                            ExceptionReceived?.Invoke(this, exception);
                        }

                        // This delay ignores the token, so after an error shutdown can lag by up
                        // to a second.
                        await Task.Delay(1000);
                    }
                }

                // Reached only when the loop stops; a ConnectAsync still waiting for its first
                // connection is cancelled and throws, and there is no effect once the source has
                // completed.
                tcs?.TrySetCanceled();
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            try
            {
                // Returns after the first connection; later reconnects happen in the background
                // without notifying this caller.
                if (isWaitForConnection) await tcs.Task;
            }
            finally
            {
                firstSetFlag = true;
            }
        }

        public async ValueTask WriteAsync(Memory<byte> memory, CancellationToken cancellationToken = default)
        {
            // Writes are dropped without notice while inactive or disconnected.
            if (!_isActive)
            {
                return;
            }

            if (Pipe?.IsConnected != true)
            {
                return;
            }

            await _writeSlim.WaitAsync(cancellationToken);
      
            try
            {
                WriteBuffer.CopyFromMemory(memory);

                // No header is added here, so any framing must already be in the supplied bytes.
                await Pipe . WriteAsync(WriteBuffer . Buffer, 0, WriteBuffer . Length, cancellationToken);
                await Pipe. FlushAsync(cancellationToken);
            }
            catch (TaskCanceledException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                ExceptionReceived?.Invoke(this, e);
            }
            finally
            {
                _writeSlim?.Release();
            }
        }

        private async Task RunReadLoopAsync(CancellationToken cancellationToken)
        {
            try
            {
                int pending = 0;

                while (_isActive && !cancellationToken.IsCancellationRequested && Pipe.IsConnected)
                {
                    // pending counts leftover bytes of the next frame already moved to the start
                    // of ReadBuffer; when there are any, no new read is issued.
                    int bytesRead = pending;
                    pending = 0;

                    if (bytesRead == 0)
                    {
                        bytesRead = await Pipe.ReadAsync(ReadBuffer.Buffer, 0, ReadBuffer.Length, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    // Reads until the 4-byte header is complete; a zero-byte read means the other
                    // side closed.
                    while (bytesRead < 4)
                    {
                        var h = await Pipe.ReadAsync(ReadBuffer.Buffer, bytesRead, ReadBuffer.Length - bytesRead, cancellationToken);

                        if (h == 0)
                        {
                            throw new Exception("Lost connection.");
                        }

                        bytesRead += h;
                    }

                    // Header is an Int32 in the machine's byte order.
                    int length = BitConverter.ToInt32(ReadBuffer.Buffer, 0);

                    // Example: with a 4,194,304-byte buffer, the largest accepted payload is
                    // 4,194,300 bytes; a larger or negative length ends this connection through
                    // the catch below.
                    if (length < 0 || length > ReadBuffer.Length - 4)
                    {
                        throw new Exception("Invalid message length.");
                    }

                    // Keeps reading until the header plus length payload bytes are buffered.
                    while (bytesRead < length + 4)
                    {
                        var c = await Pipe.ReadAsync(ReadBuffer.Buffer, bytesRead, ReadBuffer.Length - bytesRead, cancellationToken);

                        if (c == 0)
                        {
                            throw new Exception("Lost connection.");
                        }

                        bytesRead += c;
                    }

                    if (bytesRead > length)
                    {
                        if (_onRead != null && bytesRead > 0)
                        {
                            // The slice is a view over ReadBuffer that the next pass overwrites,
                            // so the callback must finish using it before returning.
                            await _onRead(ReadBuffer.Memory.Slice(4, length));
                        }

                        // Example: one read returns 110 bytes and the header says 50. Bytes 4 to
                        // 53 are delivered, delta is 110 − 54 = 56, and those 56 bytes move to the
                        // start as pending.
                        var delta = bytesRead - (length + 4);

                        if (delta > 0)
                        {
                            Array.Copy(ReadBuffer.Buffer, length + 4, ReadBuffer.Buffer, 0, delta);
                            pending = delta;
                        }
                    }
                    else
                    {
                        if (_onRead != null && bytesRead > 0)
                        {
                            await _onRead(ReadBuffer.Memory.Slice(4, length));
                        }
                    }
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Any read error ends this read loop; the connect loop then raises Disconnected
                // and reconnects.
                ExceptionReceived?.Invoke(this, e);
            }
        }
    }
}
