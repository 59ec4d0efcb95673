using System;
using SolvaRio.Authentication.SDK.Memory;

namespace SolvaRio.Authentication.SDK.Communication
{
    /// <summary>
    /// Represents communication object of payload type (plain binary)
    /// </summary>
    internal interface IPayloadTransport : IDisposable
    {
        /// <summary>
        /// Plain binary payload
        /// </summary>
        NativeMemory<byte> Payload { get; set; }
    }
}
