// Stand-in for the authentication engine host: the separate Authentication Host program that
// the authentication SDK starts and talks to over the named pipe solvario_Authentication_sdk_host
// followed by the --pcnc suffix. The engine cannot be had here. This program serves the pipe and
// answers as an engine without a licence; it checks no document.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace AuthenticationHost
{
    internal static class Program
    {
        /// <summary>
        /// Arguments, as the SDK's host controller passes them: --pcnc SUFFIX (pipe name suffix),
        /// --parent PID (the host ends when that process ends), --log FOLDER (a log file
        /// AuthenticationHost.log is kept there). Runs until the parent ends, or for ever without
        /// one.
        /// </summary>
        private static int Main(string[] args)
        {
            string pcnc = null;
            string logFolder = null;
            int parentId = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--pcnc":
                        pcnc = args[i + 1];
                        break;
                    case "--parent":
                        int.TryParse(args[i + 1], out parentId);
                        break;
                    case "--log":
                        logFolder = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("Usage: AuthenticationHost [--pcnc SUFFIX] [--parent PID] [--log FOLDER]");
                        return 1;
                }
            }

            var log = new HostLog(logFolder);
            using (var server = new HostServer("solvario_Authentication_sdk_host" + pcnc, log))
            {
                server.Start();
                log.Write("Serving pipe solvario_Authentication_sdk_host" + pcnc);
                WaitForParent(parentId);
            }

            log.Write("Parent process ended; stopping.");
            return 0;
        }

        private static void WaitForParent(int parentId)
        {
            if (parentId == 0)
            {
                Thread.Sleep(Timeout.Infinite);
            }

            try
            {
                using (var parent = Process.GetProcessById(parentId))
                {
                    while (!parent.HasExited)
                    {
                        Thread.Sleep(500);
                    }
                }
            }
            catch (ArgumentException)
            {
                // The parent has ended already.
            }
        }
    }

    /// <summary>
    /// Lines of the host's log, appended to AuthenticationHost.log in the log folder when one is
    /// given; a log that cannot be written is skipped.
    /// </summary>
    internal sealed class HostLog
    {
        private readonly object _sync = new object();
        private readonly string _file;

        public HostLog(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            try
            {
                Directory.CreateDirectory(folder);
                _file = Path.Combine(folder, "AuthenticationHost.log");
            }
            catch (Exception)
            {
                _file = null;
            }
        }

        public void Write(string line)
        {
            if (_file == null)
            {
                return;
            }

            lock (_sync)
            {
                try
                {
                    File.AppendAllText(_file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + line + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
