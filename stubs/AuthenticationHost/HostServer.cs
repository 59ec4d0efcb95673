// Stand-in for the authentication engine host: the pipe server and the answers of an engine
// without a licence. Host details give this program's version and the version of the test
// catalogue it carries; the licence is always refused (no licence, no expiry date, this
// computer's hardware id); every scan is answered Status.ExpiredLicense without document data,
// under the request's id. No verdict is computed.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using SolvaRio.Authentication;
using SolvaRio.Authentication.SDK;
using SolvaRio.Authentication.SDK.Communication;
using SolvaRio.Authentication.SDK.Memory;

namespace AuthenticationHost
{
    internal sealed class HostServer : IDisposable
    {
        private readonly ServerConnection _connection;
        private readonly NativeMemory<byte> _writeBuffer = new NativeMemory<byte>(1024 * 1024);
        private readonly HostLog _log;
        private readonly Lazy<string> _hardwareId = new Lazy<string>(CreateHardwareId);

        public HostServer(string pipeName, HostLog log)
        {
            _log = log;
            // Scans carry several images, so the read buffer is larger than the client's.
            _connection = new ServerConnection(pipeName, OnRead, 1024 * 1024 * 64);
            _connection.Connected += (sender, args) => _log.Write("Client connected.");
            _connection.Disconnected += (sender, args) => _log.Write("Client disconnected.");
            _connection.ExceptionReceived += (sender, exception) => _log.Write("Pipe error: " + exception.Message);
        }

        /// <summary>
        /// Serves one client at a time, accepting the next one when it leaves.
        /// </summary>
        public void Start()
        {
            _ = _connection.ConnectAsync(false);
        }

        public void Dispose()
        {
            _connection.Stop();
            _connection.Dispose();
            _writeBuffer.Dispose();
        }

        /// <summary>
        /// Frames are read one after the other, so one write buffer serves every answer.
        /// </summary>
        private async ValueTask OnRead(Memory<byte> payload)
        {
            object request = payload.DeserializeObject();
            _log.Write("Request " + request?.GetType().Name);
            object answer = Answer(request);
            if (answer != null)
            {
                int size = _writeBuffer.WriteObject(answer);
                await _connection.WriteAsync(_writeBuffer.Memory.Slice(0, size));
            }
        }

        private object Answer(object request)
        {
            switch (request)
            {
                case HostDetailsRequest details:
                    return new HostDetailsResponse
                    {
                        RequestId = details.RequestId,
                        HostVersion = typeof(HostServer).Assembly.GetName().Version.ToString(),
                        DataVersion = typeof(Test).Assembly.GetName().Version.ToString()
                    };
                case LicenseRequest license:
                    return new LicenseResponse
                    {
                        RequestId = license.RequestId,
                        License = new LicenseStatusInfo { Status = LicenseStatus.None, ExpirationDate = null, HadrwareId = _hardwareId.Value }
                    };
                case ProcessRequest process:
                    return new ProcessResponse
                    {
                        RequestId = process.RequestId,
                        Response = new AuthenticationResponse(process.Request?.Id ?? process.RequestId)
                        {
                            OperationStatus = OperationStatus.Ok,
                            Result = new AuthenticationResult { AuthenticationStatus = Status.ExpiredLicense },
                            Message = "The authentication engine holds no licence; the document was not checked."
                        }
                    };
                default:
                    return null;
            }
        }

        /// <summary>
        /// A hash of the machine name and the hardware addresses of the network adapters, as four
        /// groups of four hex digits.
        /// </summary>
        private static string CreateHardwareId()
        {
            var source = new StringBuilder(Environment.MachineName);
            try
            {
                foreach (var address in NetworkInterface.GetAllNetworkInterfaces()
                             .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                             .Select(n => n.GetPhysicalAddress().ToString())
                             .Where(a => a.Length > 0)
                             .OrderBy(a => a))
                {
                    source.Append('|').Append(address);
                }
            }
            catch (NetworkInformationException)
            {
            }

            using (var sha = SHA256.Create())
            {
                string hex = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(source.ToString()))).Replace("-", string.Empty);
                return string.Join("-", Enumerable.Range(0, 4).Select(i => hex.Substring(i * 4, 4)));
            }
        }
    }
}
