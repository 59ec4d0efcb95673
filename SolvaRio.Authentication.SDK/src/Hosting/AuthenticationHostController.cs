using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SolvaRio.Authentication.SDK.Hosting
{
    /// <summary>
    /// Starts the Authentication Host program (AuthenticationHost.exe) from its install folder
    /// (AuthenticationServiceSettings.HostDirectoryPath) as a child process tied to this one, and
    /// stops it. Under Mono the exe is started through the "mono" runtime. The host is told the
    /// pipe name suffix (--pcnc), this process's id (--parent) and the log folder (--log).
    /// </summary>
    public sealed class AuthenticationHostController : IAuthenticationHostController
    {
        /// <summary>
        /// File name of the host program in its install folder.
        /// </summary>
        public const string HostFileName = "AuthenticationHost.exe";

        private readonly object _sync = new object();
        private readonly IChildProcessTracker _tracker;
        private AuthenticationServiceSettings _settings = new AuthenticationServiceSettings();
        private string _pcnc;
        private Process _process;

        /// <summary>
        /// The controller owns the tracker and disposes it with itself.
        /// </summary>
        public AuthenticationHostController(IChildProcessTracker tracker)
        {
            _tracker = tracker;
        }

        /// <summary>
        /// Raised when the host exits without being stopped.
        /// </summary>
        public event EventHandler<string> HostError;

        public bool IsInstalled => File.Exists(HostPath);

        private string HostPath => Path.Combine(_settings.HostDirectoryPath ?? string.Empty, HostFileName);

        public void UpdateSettings(AuthenticationServiceSettings settings, string pcnc = null)
        {
            lock (_sync)
            {
                _settings = settings ?? new AuthenticationServiceSettings();
                _pcnc = pcnc;
            }
        }

        /// <summary>
        /// Starts the host unless the one started before still runs. Throws FileNotFoundException
        /// when the host is not installed, and whatever Process.Start throws.
        /// </summary>
        public void Start()
        {
            lock (_sync)
            {
                if (_process != null && !_process.HasExited)
                {
                    return;
                }

                _process?.Dispose();
                _process = null;

                string exe = HostPath;
                if (!File.Exists(exe))
                {
                    throw new FileNotFoundException("The Authentication Host is not installed.", exe);
                }

                var arguments = new StringBuilder();
                if (!string.IsNullOrEmpty(_pcnc))
                {
                    arguments.Append(" --pcnc ").Append(Quote(_pcnc));
                }

                arguments.Append(" --parent ").Append(Process.GetCurrentProcess().Id);
                if (!string.IsNullOrEmpty(_settings.LoggingDirectoryPath))
                {
                    arguments.Append(" --log ").Append(Quote(_settings.LoggingDirectoryPath));
                }

                bool mono = Type.GetType("Mono.Runtime") != null;
                var info = mono
                    ? new ProcessStartInfo("mono", Quote(exe) + arguments)
                    : new ProcessStartInfo(exe, arguments.ToString().TrimStart());
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.WorkingDirectory = Path.GetDirectoryName(exe);

                var process = new Process { StartInfo = info, EnableRaisingEvents = true };
                process.Exited += OnHostExited;
                process.Start();
                _process = process;
                try
                {
                    _tracker.AddProcess(process);
                }
                catch
                {
                    // A host that cannot be tied to this process is not left running.
                    Stop();
                    throw;
                }
            }
        }

        /// <summary>
        /// Kills the host if it runs and waits for it to end.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                var process = _process;
                _process = null;
                if (process == null)
                {
                    return;
                }

                process.Exited -= OnHostExited;
                try
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                        process.WaitForExit(5000);
                    }
                }
                catch (InvalidOperationException)
                {
                }
                finally
                {
                    process.Dispose();
                }
            }
        }

        public void Restart()
        {
            Stop();
            Start();
        }

        public void Dispose()
        {
            Stop();
            _tracker.Dispose();
        }

        private void OnHostExited(object sender, EventArgs e)
        {
            int exitCode = -1;
            try
            {
                exitCode = ((Process)sender).ExitCode;
            }
            catch (InvalidOperationException)
            {
            }

            HostError?.Invoke(this, "The Authentication Host exited with code " + exitCode + ".");
        }

        /// <summary>
        /// Quotes one command-line argument; backslashes before the closing quote are doubled, so
        /// that a folder ending in a backslash keeps it.
        /// </summary>
        private static string Quote(string argument)
        {
            int trailing = argument.Length - argument.TrimEnd('\\').Length;
            return "\"" + argument.Replace("\"", "\\\"") + new string('\\', trailing) + "\"";
        }
    }
}
