using System;

namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// How AuthenticationService finds, starts and waits for the Authentication Host.
    /// </summary>
    public class AuthenticationServiceSettings
    {
        /// <summary>
        /// Environment variable that names the folder the host is installed in; when it is not
        /// set, the host is looked for in the folder of the running program.
        /// </summary>
        public const string HostDirectoryVariable = "SOLVARIO_AUTHENTICATION_HOST_DIR";

        /// <summary>
        /// True: the service starts the host program as its child process. False: it only
        /// connects to a host that runs already.
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// Folder the host writes its log to; passed to the host when it is started.
        /// </summary>
        public string LoggingDirectoryPath { get; set; }

        /// <summary>
        /// Folder the host program is installed in; see HostDirectoryVariable for the default.
        /// </summary>
        public string HostDirectoryPath { get; set; } = DefaultHostDirectoryPath;

        /// <summary>
        /// Suffix of the pipe name (solvario_Authentication_sdk_host + Pcnc), so that several
        /// hosts can run side by side; null for the plain name.
        /// </summary>
        public string Pcnc { get; set; }

        /// <summary>
        /// How long InitializeAsync and RestartHostAsync wait for the host's pipe to accept.
        /// </summary>
        public TimeSpan ConnectionTimeout { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>
        /// How long a request waits for its response before it gives up.
        /// </summary>
        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);

        private static string DefaultHostDirectoryPath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(HostDirectoryVariable);
                return string.IsNullOrEmpty(folder) ? AppDomain.CurrentDomain.BaseDirectory : folder;
            }
        }
    }
}
