using System;

namespace SolvaRio.Authentication.SDK.Communication
{
    /// <summary>
    /// Asks the host for its versions.
    /// </summary>
    public class HostDetailsRequest : IRequest<HostDetailsResponse>
    {
        public Guid RequestId { get; set; }
    }

    /// <summary>
    /// The host's answer to HostDetailsRequest: the engine's version and the version of its data.
    /// </summary>
    public class HostDetailsResponse : IResponse
    {
        public Guid RequestId { get; set; }

        public string HostVersion { get; set; }

        public string DataVersion { get; set; }
    }
}
