/*
 * Server endpoint. Each connect attempt creates a duplex, byte-mode, asynchronous named-pipe
 * server instance, allowing up to 64 instances of the name, and waits for a client. Pipe is
 * assigned before waiting so that Dispose can close it and end the wait.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using SolvaRio.Authentication.SDK.Memory;

namespace SolvaRio.Authentication.SDK.Communication
{
    internal class ServerConnection : PipeConnectionBase
    {
        private readonly string _pipeName;

        public ServerConnection(string pipeName, Func<Memory<byte>, ValueTask> onRead, int readBufferSize = 1024 * 1024 * 4) : base(onRead, readBufferSize)
        {
            _pipeName = pipeName;
        }
    
        protected override async  Task ConnectPipeCoreAsync(CancellationToken cancellationToken = default)
        {
            var server = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 64, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

            Pipe = server;

           await server.WaitForConnectionAsync(cancellationToken);
        }
    }
}
