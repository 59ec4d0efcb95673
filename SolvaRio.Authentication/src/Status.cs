namespace SolvaRio.Authentication
{
    /// <summary>
    /// The engine's overall verdict on a document (AuthenticationResult.AuthenticationStatus).
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Nothing was checked.
        /// </summary>
        Empty = 0,

        /// <summary>
        /// The document passed.
        /// </summary>
        Ok = 1,

        /// <summary>
        /// The engine has no check for this document.
        /// </summary>
        NotImplemented = 2,

        /// <summary>
        /// The engine holds no valid licence and checked nothing.
        /// </summary>
        ExpiredLicense = 3,
    }
}
