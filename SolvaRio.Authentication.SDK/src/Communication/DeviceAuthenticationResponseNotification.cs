namespace SolvaRio.Authentication.SDK.Communication
{
    /// <summary>
    /// The host finished a scan that a device started by itself, not one the client requested.
    /// </summary>
    public class DeviceAuthenticationResponseNotification : INotification
    {
        public AuthenticationResponse Response { get; set; }
    }
}
