using System;

namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// The state of the host's licence on this computer.
    /// </summary>
    public class LicenseStatusInfo
    {
        /// <summary>
        /// When the licence ends; null when there is no licence date.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        public LicenseStatus Status { get; set; }

        /// <summary>
        /// The id of this computer the licence is bound to (spelled as the program reads it);
        /// empty when the host did not answer.
        /// </summary>
        public string HadrwareId { get; set; }
    }
}
