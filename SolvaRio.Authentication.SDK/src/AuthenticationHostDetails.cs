namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// What CheckAuthenticationHostAsync found: whether the host answered, and its versions.
    /// </summary>
    public class AuthenticationHostDetails
    {
        /// <summary>
        /// True only when the host answered; the versions are null otherwise.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// The engine's version ("Engine v.").
        /// </summary>
        public string HostVersion { get; set; }

        /// <summary>
        /// The version of the engine's data ("Data v.").
        /// </summary>
        public string DataVersion { get; set; }
    }
}
