using System;
using System.Threading;
using System.Threading.Tasks;
using SolvaRio.Authentication.SDK.Communication;
using SolvaRio.Authentication.SDK.Hosting;

namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// The client of the Authentication Host. InitializeAsync starts the host (when IsLocal) and
    /// connects to its pipe; the Check* and Process calls send one request each and wait for the
    /// response of the same type and RequestId. Nothing waits without end: InitializeAsync throws
    /// when the host is not installed or does not accept within ConnectionTimeout, and a call
    /// that gets no answer within RequestTimeout, or is made while not connected, returns its "no
    /// answer" value (see each call). Failures are also raised as ErrorReceived.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private readonly object _sync = new object();
        private readonly AuthenticationServiceSettings _settings;
        private readonly IAuthenticationHostController _hostController;
        private readonly CancellationTokenSource _lifetime = new CancellationTokenSource();
        private PipeConnection _pipe;

        /// <summary>
        /// Completed while the pipe is connected; replaced by a new one when the connection is
        /// lost or the host is restarted.
        /// </summary>
        private TaskCompletionSource<bool> _connectedSignal;
        private bool _disposed;

        public AuthenticationService(AuthenticationServiceSettings settings)
        {
            _settings = settings ?? new AuthenticationServiceSettings();
            _hostController = new AuthenticationHostController(new ChildProcessTracker());
            _hostController.UpdateSettings(_settings, _settings.Pcnc);
            _hostController.HostError += (sender, text) => ErrorReceived?.Invoke(this, new ProcessingError(text, false));
        }

        public event EventHandler<ProcessingStatus> ProcessingStageChanged;

        public event EventHandler<ProcessingError> ErrorReceived;

        public event EventHandler<AuthenticationResponse> DeviceProcessingCompleted;

        public event EventHandler HostDisconnected;

        public event EventHandler HostConnected;

        public bool IsHostInstalled => _hostController.IsInstalled;

        private int RequestTimeoutMs => (int)Math.Min(int.MaxValue, _settings.RequestTimeout.TotalMilliseconds);

        /// <summary>
        /// Starts the host when IsLocal and it is not running, opens the pipe on the first call,
        /// and waits until the host accepts. Throws FileNotFoundException when the host is not
        /// installed, TimeoutException when it does not accept within ConnectionTimeout.
        /// </summary>
        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(AuthenticationService));
                }

                if (_settings.IsLocal)
                {
                    StartHost(_hostController.Start);
                }

                if (_pipe == null)
                {
                    _connectedSignal = NewSignal();
                    _pipe = CreatePipe();
                    _ = _pipe.InitializeAsync(null, _settings.Pcnc, _lifetime.Token);
                }
            }

            await WaitForConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// Asks the host for its versions. IsConnected is false when the host did not answer.
        /// </summary>
        public async Task<AuthenticationHostDetails> CheckAuthenticationHostAsync(CancellationToken cancellationToken = default)
        {
            var pipe = _pipe;
            var response = pipe == null
                ? null
                : await pipe.RequestAsync<HostDetailsRequest, HostDetailsResponse>(new HostDetailsRequest(), RequestTimeoutMs, cancellationToken);

            if (response == null)
            {
                return new AuthenticationHostDetails { IsConnected = false };
            }

            return new AuthenticationHostDetails
            {
                IsConnected = true,
                HostVersion = response.HostVersion,
                DataVersion = response.DataVersion
            };
        }

        /// <summary>
        /// Sends one scan to the host. Returns null when the host did not answer; the request's Id
        /// is set when it was not, and names the request on the pipe.
        /// </summary>
        public async Task<AuthenticationResponse> ProcessAsync(AuthenticationRequest request, CancellationToken cancellationToken = default)
        {
            var pipe = _pipe;
            if (pipe == null || request == null)
            {
                return null;
            }

            if (!request.Id.HasValue)
            {
                request.Id = Guid.NewGuid();
            }

            var message = new ProcessRequest { RequestId = request.Id.Value, Request = request };
            var response = await pipe.RequestAsync<ProcessRequest, ProcessResponse>(message, RequestTimeoutMs, cancellationToken);
            return response?.Response;
        }

        /// <summary>
        /// Asks the host for its licence. When the host did not answer the status is Error and
        /// the hardware id empty.
        /// </summary>
        public async Task<LicenseStatusInfo> CheckLicenseAsync(LicenseInfo info, CancellationToken cancellationToken = default)
        {
            var pipe = _pipe;
            var response = pipe == null
                ? null
                : await pipe.RequestAsync<LicenseRequest, LicenseResponse>(new LicenseRequest { Info = info }, RequestTimeoutMs, cancellationToken);

            return response?.License ?? new LicenseStatusInfo { Status = LicenseStatus.Error, HadrwareId = string.Empty };
        }

        /// <summary>
        /// Restarts the host (when IsLocal) and waits, as InitializeAsync does, until the pipe is
        /// connected again; before the first InitializeAsync it is InitializeAsync.
        /// </summary>
        public async Task RestartHostAsync(CancellationToken cancellationToken = default)
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(AuthenticationService));
                }
            }

            if (_pipe == null)
            {
                await InitializeAsync(cancellationToken);
                return;
            }

            if (_settings.IsLocal)
            {
                lock (_sync)
                {
                    _connectedSignal = NewSignal();
                    StartHost(_hostController.Restart);
                }
            }

            await WaitForConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// Closes the pipe and stops the host this service started.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
            }

            _lifetime.Cancel();
            _pipe?.Dispose();
            _hostController.Dispose();
            _lifetime.Dispose();
        }

        private static TaskCompletionSource<bool> NewSignal()
        {
            // Continuations run on the thread pool, not on the pipe's connect loop, which must go
            // on to read.
            return new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        private void StartHost(Action start)
        {
            try
            {
                start();
            }
            catch (Exception exception)
            {
                ErrorReceived?.Invoke(this, new ProcessingError("The Authentication Host cannot be started: " + exception.Message, false));
                throw;
            }
        }

        private PipeConnection CreatePipe()
        {
            var pipe = new PipeConnection();
            pipe.OnErrorReceived(error => ErrorReceived?.Invoke(this, error));
            pipe.OnProcessingStageChanged(status => ProcessingStageChanged?.Invoke(this, status));
            pipe.OnProcessingCompleted(response => DeviceProcessingCompleted?.Invoke(this, response));
            pipe.ExceptionReceived += (sender, exception) => ErrorReceived?.Invoke(this, new ProcessingError("Communication error: " + exception.Message, true));
            pipe.Connected += (sender, args) =>
            {
                lock (_sync)
                {
                    _connectedSignal.TrySetResult(true);
                }

                HostConnected?.Invoke(this, EventArgs.Empty);
            };
            pipe.Disconnected += (sender, args) =>
            {
                lock (_sync)
                {
                    if (_connectedSignal.Task.IsCompleted)
                    {
                        _connectedSignal = NewSignal();
                    }
                }

                HostDisconnected?.Invoke(this, EventArgs.Empty);
            };
            return pipe;
        }

        private async Task WaitForConnectionAsync(CancellationToken cancellationToken)
        {
            Task connected;
            lock (_sync)
            {
                connected = _connectedSignal.Task;
            }

            using (var delayCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                var first = await Task.WhenAny(connected, Task.Delay(_settings.ConnectionTimeout, delayCancellation.Token));
                delayCancellation.Cancel();
                cancellationToken.ThrowIfCancellationRequested();
                if (first != connected)
                {
                    string text = "The Authentication Host did not accept a connection within " + _settings.ConnectionTimeout.TotalSeconds + " s.";
                    ErrorReceived?.Invoke(this, new ProcessingError(text, true));
                    throw new TimeoutException(text);
                }
            }
        }
    }
}
