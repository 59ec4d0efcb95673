using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using DalviVia.Utils;
using DalviVia.WF.Logging;

namespace DalviVia.Online.Utils
{
    /// <summary>
    /// Tells whether the network services can be reached.
    /// </summary>
    public static class InternetChecker
    {
        /// <summary>
        /// How long a connection may take before the network counts as unavailable.
        /// </summary>
        private const int TimeoutMs = 3000;

        /// <summary>
        /// True when a TCP connection to AssemblyUtilsSettings.InternetCheckAddress ("host:port",
        /// port 80 when left out, or a URL) opens within three seconds. A bad address counts as
        /// unavailable.
        /// </summary>
        public static bool isInternetAvailable()
        {
            string address = AssemblyUtilsSettings.Default.InternetCheckAddress;
            if (!TryParse(address, out string host, out int port))
            {
                GlobalLogger.Instance.Error("InternetChecker: bad address \"" + address + "\"");
                return false;
            }

            try
            {
                using (var client = new TcpClient())
                {
                    Task connect = client.ConnectAsync(host, port);
                    // A connection given up on still ends later; its failure is looked at there.
                    connect.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                    return connect.Wait(TimeoutMs) && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool TryParse(string address, out string host, out int port)
        {
            host = null;
            port = 0;
            if (string.IsNullOrWhiteSpace(address))
            {
                return false;
            }

            string text = address.Contains("://") ? address.Trim() : "tcp://" + address.Trim();
            if (!Uri.TryCreate(text, UriKind.Absolute, out Uri uri) || string.IsNullOrEmpty(uri.DnsSafeHost))
            {
                return false;
            }

            host = uri.DnsSafeHost;
            port = uri.Port > 0 ? uri.Port : 80;
            return true;
        }
    }
}
