using System;

namespace SolvaRio.Authentication.SDK.Communication
{
    /// <summary>
    /// Asks the host to authenticate one scan; RequestId is the request's Id.
    /// </summary>
    public class ProcessRequest : IRequest<ProcessResponse>
    {
        public Guid RequestId { get; set; }

        public AuthenticationRequest Request { get; set; }
    }

    /// <summary>
    /// The host's answer to ProcessRequest.
    /// </summary>
    public class ProcessResponse : IResponse
    {
        public Guid RequestId { get; set; }

        public AuthenticationResponse Response { get; set; }
    }
}
