using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace SolvaRio.Authentication.SDK.Communication
{
    /// <summary>
    /// The client end of the host's pipe. Each (re)connection opens a new client stream to the
    /// pipe on the given server ("." for this computer) and waits until the host accepts it or the
    /// token is cancelled.
    /// </summary>
    internal class ClientConnection : PipeConnectionBase
    {
        private readonly string _pipeName;
        private readonly string _server;

        public ClientConnection(string pipeName, string server, Func<Memory<byte>, ValueTask> onRead, int readBufferSize = 1024 * 1024 * 4) : base(onRead, readBufferSize)
        {
            _pipeName = pipeName;
            _server = server;
        }

        protected override async Task ConnectPipeCoreAsync(CancellationToken cancellationToken = default)
        {
            var client = new NamedPipeClientStream(_server, _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);

            Pipe = client;

            await client.ConnectAsync(cancellationToken);
        }
    }
}
