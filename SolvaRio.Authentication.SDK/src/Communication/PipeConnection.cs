/*
 * Client side of a length-framed named-pipe link to a host process. Outgoing requests and
 * notifications go onto one unbounded channel. A single background loop serializes each queued
 * object into a shared 16 MB native buffer and writes it to the connection. Incoming messages
 * arrive in OnRead and are deserialized. Each one either completes a pending RequestAsync call,
 * matched by response type name and RequestId, or is passed to the error, status or completion
 * callback. InitializeAsync must run first: until the connection raises Connected, sends are
 * dropped and requests return default.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using SolvaRio.Authentication.SDK.Memory;

namespace SolvaRio.Authentication.SDK.Communication
{
    internal class PipeConnection : IDisposable
    {
        /// <summary>
        /// Pending requests keyed by response type name and request id; each entry is a private
        /// channel that OnRead writes the matching reply into and RequestAsync reads from.
        /// </summary>
        private readonly ConcurrentDictionary<(string ReqName, Guid RequestId), Channel<object>> _responsesChannels = new ConcurrentDictionary<(string ReqName, Guid RequestId), Channel<object>>();
        internal event EventHandler<Exception> ExceptionReceived;
        /// <summary>
        /// Created once in InitializeCoreAsync as a ClientConnection built with OnRead as its read
        /// callback; the send loop writes serialized bytes into it.
        /// </summary>
        private PipeConnectionBase _connection;
        /// <summary>
        /// Reused by the single send loop for every outgoing object; only that loop writes into it.
        /// </summary>
        private NativeMemory<byte> _writeBuffer;
        /// <summary>
        /// Set only after a successful first connect, so a failed InitializeAsync leaves it false
        /// and a later call tries again.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Mirrors the connection's Connected and Disconnected events; SendAsync and RequestAsync
        /// do nothing while it is false.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// True from InitializeAsync until Dispose; connection exceptions are forwarded only while
        /// it is set.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Open generic two-argument RequestAsync, found once so the single-argument overload can
        /// call it.
        /// </summary>
        private MethodInfo _requestAsyncMethod;
        /// <summary>
        /// Callbacks OnRead invokes for errors, status changes and completed device
        /// authentications; while one is null, messages of that kind are dropped.
        /// </summary>
        private Action<ProcessingError> _errorDelegate;
        private Action<ProcessingStatus> _processingStatusDelegate;
        private Action<AuthenticationResponse> _deviceProcessingCompletedDelegate;
        private string _host;
        internal event EventHandler Connected;
        internal event EventHandler Disconnected;
        /// <summary>
        /// Outbound queue with many producers (SendAsync, NotifyAsync, RequestAsync) and one
        /// consumer, the StartChannels loop.
        /// </summary>
        private readonly ChannelReader<object> _reader;
        private readonly ChannelWriter<object> _writer;
        /// <summary>
        /// Suffix appended to the pipe name; null adds nothing.
        /// </summary>
        private string _pcnc;

        internal PipeConnection()
        {
            // A name containing RequestAsync plus two generic parameters selects the
            // RequestAsync<TRequest, TResponse> overload; the field is null if nothing matches.
            _requestAsyncMethod = GetType().GetRuntimeMethods().FirstOrDefault(t => t.Name.Contains(nameof(RequestAsync)) && t.GetGenericArguments().Length == 2);

            // SingleReader matches the one send loop; SingleWriter is false because callers on any
            // thread may enqueue.
            var chan = Channel.CreateUnbounded<object>(new UnboundedChannelOptions()
            {
                SingleReader = true,
                SingleWriter = false,
            });

            _reader = chan.Reader;
            _writer = chan.Writer;
        }

        internal bool IsConnected => _isConnected;

        internal async Task SendAsync<TData>(TData data, CancellationToken cancellationToken = default)
        {
            // Before the first Connected event, or after a disconnect, the message is dropped
            // without error.
            if (!_isConnected)
            {
                return;
            }

            try
            {
                // Only enqueues; the send loop serializes and writes later, so returning does not
                // mean the bytes reached the pipe.
                await _writer.WriteAsync(data, cancellationToken);
            }
            catch (TaskCanceledException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                // Cancellation is swallowed silently; other failures go to ExceptionReceived and
                // are never thrown to the caller.
                ExceptionReceived?.Invoke(this, exception);
            }
        }

        internal async Task NotifyAsync<TNotification>(TNotification notification, CancellationToken cancellationToken = default)
            where TNotification : INotification
        {
            // Notifications expect no reply, so no pending-response entry is registered.
            await SendAsync(notification, cancellationToken);
        }

        /// <summary>
        /// Yields the default value when not connected, cancelled or timed out (60000 ms by
        /// default), or when waiting fails; callers must expect it.
        /// </summary>
        internal async Task<TResponse> RequestAsync<TRequest, TResponse>(TRequest request, int timeout = 60000, CancellationToken cancellationToken = default(CancellationToken))
             where TRequest : IRequest<TResponse>
             where TResponse : IResponse

        {
            if (!_isConnected)
            {
                return default;
            }

            using (var timeoutSource = new CancellationTokenSource(timeout))
            {
                // Replies are matched on their runtime type's short Name, so the host must answer
                // with exactly TResponse; a subtype's name would not match.
                var responseTypeName = typeof(TResponse).Name;
                var channel = Channel.CreateUnbounded<object>();
                var reqId = request.RequestId;

                // An empty id is replaced before registration so this reply can be told apart from
                // other pending ones; the new id is written into the request object that is sent.
                if (reqId == Guid.Empty)
                {
                    request.RequestId = Guid.NewGuid();
                    reqId = request.RequestId;
                }

                // Registered before sending so a fast reply cannot arrive unmatched. If the same
                // key is already pending, TryAdd returns false, this channel is never fed, the
                // call waits until timeout, and its finally removes the other caller's entry.
                _responsesChannels.TryAdd((responseTypeName, reqId), channel);

                try
                {
                    // Uses only the caller's token, not the timeout; if enqueueing fails, the
                    // method still goes on to wait for a reply.
                    await _writer.WriteAsync(request, cancellationToken);
                }
                catch (TaskCanceledException)
                {
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception exception)
                {
                    ExceptionReceived?.Invoke(this, exception);
                }

                object response = default;

                // The linked token ends the wait at whichever comes first: caller cancellation or
                // the timeout.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutSource.Token))
                {
                    try
                    {
                        await channel.Reader.WaitToReadAsync(cts.Token);
                        response = await channel.Reader.ReadAsync(cts.Token);
                        // The channel serves a single reply, so it is completed right after
                        // reading.
                        channel.Writer.TryComplete();
                    }
                    catch (TaskCanceledException)
                    {
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception exception)
                    {
                        ExceptionReceived?.Invoke(this, exception);
                    }
                    finally
                    {
                        // Runs on success, timeout and error alike, so a reply arriving later
                        // finds no entry and OnRead passes it on to notification dispatch.
                        _responsesChannels.TryRemove((responseTypeName, reqId), out _);
                    }
                }

                // After a timeout or cancellation, response is still null, so a reference-type
                // TResponse comes back as null.
                return (TResponse)response;
            }
        }

        /// <summary>
        /// For callers that only know the response type: builds the two-argument generic method
        /// from the request's runtime type and invokes it by reflection.
        /// </summary>
        internal async Task<TResponse> RequestAsync<TResponse>(IRequest<TResponse> request, int timeout = 60000, CancellationToken cancellationToken = default)
            where TResponse : IResponse
        {
            // If the constructor's lookup found nothing, the call returns default without sending
            // anything.
            if (_requestAsyncMethod != null)
            {
                var method = _requestAsyncMethod.MakeGenericMethod(request.GetType(), typeof(TResponse));
                // Every parameter is passed explicitly, because MethodInfo.Invoke needs a value
                // for each one and does not fill in the optional defaults.
                var t = method.Invoke(this, new object[] { request, timeout, cancellationToken });

                if (t is Task<TResponse> task)
                {
                    return await task;
                }

                return default;
            }

            return default;
        }

        public void Dispose()
        {
            // Clearing _isActive first keeps exceptions from the shutdown out of
            // ExceptionReceived; completing the writer makes the send loop end once queued items
            // are drained.
            _isActive = false;
            _writer?.TryComplete();
            _connection?.Dispose();
            _writeBuffer?.Dispose();
        }

        /// <summary>
        /// Same steps as Dispose, done synchronously; the returned ValueTask is already complete.
        /// </summary>
        public ValueTask DisposeAsync()
        {
            _isActive = false;
            _writer?.TryComplete();
            _connection?.Dispose();
            _writeBuffer?.Dispose();
            return default;
        }

        /// <summary>
        /// Host and suffix are stored on every call, but after a successful first initialization
        /// InitializeCoreAsync returns at once, so new values do not change the existing
        /// connection.
        /// </summary>
        internal async Task InitializeAsync(string host, string pcnc = null, CancellationToken cancellationToken = default)
        {
            _isActive = true;
            _host = host;
            _pcnc = pcnc;
            await InitializeCoreAsync(cancellationToken);
        }

        private async Task InitializeCoreAsync(CancellationToken cancellationToken = default)
        {
            if (_initialized)
            {
                return;
            }

            try
            {
                // 16 MB (16,777,216 bytes) sizes both the serialization buffer and the
                // connection's buffers.
                var bufferSize = 1024 * 1024 * 16;
                _writeBuffer = new NativeMemory<byte>(bufferSize);
                var pipeName = $"solvario_Authentication_sdk_host{_pcnc}";
                // For named pipes, "." means the local machine; it is used when no host is given.
                var server = (string.IsNullOrWhiteSpace(_host) ? "." : _host);
                _connection = new ClientConnection(pipeName, server, OnRead, bufferSize);

                // Handlers are attached before ConnectAsync, so the first Connected event, which
                // the connect loop raises before the awaited task completes, already sets
                // _isConnected; they also fire on every reconnect.
                _connection.Connected += (sender, args) =>
                {
                    _isConnected = true;
                    Connected?.Invoke(this, EventArgs.Empty);
                };

                _connection.Disconnected += (sender, args) =>
                {
                    _isConnected = false;
                    Disconnected?.Invoke(this, EventArgs.Empty);
                };

                _connection.ExceptionReceived += (sender, args) =>
                {
                    if (_isActive)
                    {
                        ExceptionReceived?.Invoke(this, args);
                    }
                };

                // Waits for the first successful connection; if the connect loop stops first, the
                // awaited task is cancelled, the catch below swallows it, and _initialized stays
                // false.
                await _connection.ConnectAsync(true, cancellationToken);

                // Messages queued between the Connected event and this call wait in the channel
                // until the loop starts.
                StartChannels(cancellationToken);

                _initialized = true;
            }
            catch (TaskCanceledException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                ExceptionReceived?.Invoke(this, exception);
            }
        }

        private void StartChannels(CancellationToken cancellationToken)
        {
            try
            {
                // The returned task is not kept. The loop runs until the writer is completed and
                // drained or the token is cancelled, and a failure on one message is reported
                // without stopping it.
                Task.Factory.StartNew(async () =>
                {
                    while (await _reader.WaitToReadAsync(cancellationToken))
                    {
                        try
                        {
                            var response = await _reader.ReadAsync(cancellationToken);
                            // The size returned by WriteObject bounds the slice that is actually
                            // sent.
                            var size = _writeBuffer.WriteObject(response);
                            await _connection.WriteAsync(_writeBuffer.Memory.Slice(0, size), cancellationToken);

                            // Objects that own resources, such as an IPayloadTransport holding
                            // native memory, are disposed once written, so senders must not use
                            // them afterwards.
                            if (response is IDisposable d)
                            {
                                d.Dispose();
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
                            ExceptionReceived?.Invoke(this, e);
                        }
                    }
                }, cancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);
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
        }

        /// <summary>
        /// Read callback given to the connection: deserializes one message and routes it. Failures
        /// at any stage become a ProcessingError passed to the error callback, rather than
        /// propagating to the reader.
        /// </summary>
        private async ValueTask OnRead(Memory<byte> arg)
        {
            try
            {
                var obj = arg.DeserializeObject();

                try
                {
                    // A message that deserializes to null is reported as a communication error and
                    // dropped.
                    if (obj == null)
                    {
                        _errorDelegate?.Invoke(new ProcessingError("Communication error: 4", true));
                        return;
                    }

                    var type = obj.GetType();

                    // Only replies with a registered waiter are routed to a channel; an IResponse
                    // with no waiter, for example after its request timed out, falls through to
                    // the type dispatch below.
                    if (obj is IResponse response)
                    {
                        var responseTypeName = type.Name;
                        var reqId = response.RequestId;

                        if (_responsesChannels.TryGetValue((responseTypeName, reqId), out var channel))
                        {
                            await channel.Writer.WriteAsync(obj);
                            return;
                        }
                    }

                    // Dispatch runs on a separate task that is not awaited, so OnRead returns
                    // without waiting on subscriber code; callbacks for successive messages may
                    // therefore run concurrently and out of order.
                    _ = Task.Factory.StartNew(async () =>
                    {
                        try
                        {
                            // Exact type comparison: subclasses of these notifications and all
                            // other types are ignored.
                            if (type == typeof(ProcessingErrorNotification))
                            {
                                _errorDelegate?.Invoke((obj as ProcessingErrorNotification)?.ProcessingError);
                            }
                            else if (type == typeof(ProcessingStatusNotification))
                            {
                                _processingStatusDelegate?.Invoke((obj as ProcessingStatusNotification)?.ProcessingStatus);
                            }
                            else if (type == typeof(DeviceAuthenticationResponseNotification))
                            {
                                _deviceProcessingCompletedDelegate?.Invoke((obj as DeviceAuthenticationResponseNotification)?.Response);
                            }
                        }
                        catch (Exception exception)
                        {
                            _errorDelegate?.Invoke(new ProcessingError($"Communication error: exception 3 {exception.Message} - {exception.StackTrace}", true));
                        }
                    }, CancellationToken.None, TaskCreationOptions.PreferFairness, TaskScheduler.Default);
                }
                catch (Exception exx)
                {
                    _errorDelegate?.Invoke(new ProcessingError($"Communication error: exception 2 {exx.Message} - {exx.StackTrace}", true));
                }
            }
            catch (Exception ex)
            {
                _errorDelegate?.Invoke(new ProcessingError($"Communication error: exception 1 {ex.Message} - {ex.StackTrace}", true));
            }
        }

        /// <summary>
        /// Each On... method stores one callback; calling it again replaces the previous one, and
        /// passing null removes it.
        /// </summary>
        internal void OnErrorReceived(Action<ProcessingError> errorDelegate)
        {
            _errorDelegate = errorDelegate;
        }

        internal void OnProcessingStageChanged(Action<ProcessingStatus> action)
        {
            _processingStatusDelegate = action;
        }

        public void OnProcessingCompleted(Action<AuthenticationResponse> action)
        {
            _deviceProcessingCompletedDelegate = action;
        }
    }
}
