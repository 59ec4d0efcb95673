using System;
using System.Threading;
using System.Threading.Tasks;

namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// Represents IA Host service wrapper
    /// </summary>
    public interface IAuthenticationService : IDisposable
    {
        /// <summary>
        /// Notifies about processing stage changed
        /// </summary>
        event EventHandler<ProcessingStatus> ProcessingStageChanged;

        /// <summary>
        /// Notifies about processing error
        /// </summary>
        event EventHandler<ProcessingError> ErrorReceived;

        /// <summary>
        /// Notifies about processing completed
        /// </summary>
        event EventHandler<AuthenticationResponse> DeviceProcessingCompleted;

        /// <summary>
        /// Notifies about Authentication Host service disconnected
        /// </summary>
        event EventHandler HostDisconnected;

        /// <summary>
        /// Notifies about Authentication Host service connected
        /// </summary>
        event EventHandler HostConnected;

        /// <summary>
        /// Gets if the Authentication Host is installed
        /// </summary>
        bool IsHostInstalled { get; }

        /// <summary>
        /// Queries the Authentication Host and returns its details. Unlike the IsHostInstalled
        /// property, this call is asynchronous and can be cancelled.
        /// </summary>
        Task<AuthenticationHostDetails> CheckAuthenticationHostAsync(CancellationToken cancellationToken = default);

      
        /// <summary>
        /// Asynchronously initializes SDK
        /// </summary>
        Task InitializeAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronously process an authentication request by matching user face to device ID card photo
        /// </summary>
        /// <param name="request">Authentication request</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Task object, containing authentication result</returns>
        Task<AuthenticationResponse> ProcessAsync(AuthenticationRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Check license status locally
        /// </summary>
        Task<LicenseStatusInfo> CheckLicenseAsync(LicenseInfo info, CancellationToken cancellationToken = default);
      
        /// <summary>
        /// Reinitialize, restarts the host if it is not responding
        /// </summary>
        Task RestartHostAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Values are implicit ordinals from 0 (None) to 4 (Error), and None is the default, so an
    /// unset LicenseStatus reads as None. Inserting or reordering members shifts the later numbers
    /// and changes any stored or serialized values.
    /// </summary>
    public enum LicenseStatus
    {
        /// <summary>
        /// Not set
        /// </summary>
        None,

        /// <summary>
        /// Licensed and active 
        /// </summary>
        Licensed,

        /// <summary>
        /// License expired
        /// </summary>
        Expired,

        /// <summary>
        /// Trial enabled
        /// </summary>
        Trial,

        /// <summary>
        /// License error
        /// </summary>
        Error,
    }
}
