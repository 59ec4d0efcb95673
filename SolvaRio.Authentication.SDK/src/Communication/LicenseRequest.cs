using System;

namespace SolvaRio.Authentication.SDK.Communication
{
    /// <summary>
    /// Asks the host for the state of its licence on this computer.
    /// </summary>
    public class LicenseRequest : IRequest<LicenseResponse>
    {
        public Guid RequestId { get; set; }

        public LicenseInfo Info { get; set; }
    }

    /// <summary>
    /// The host's answer to LicenseRequest.
    /// </summary>
    public class LicenseResponse : IResponse
    {
        public Guid RequestId { get; set; }

        public LicenseStatusInfo License { get; set; }
    }
}
