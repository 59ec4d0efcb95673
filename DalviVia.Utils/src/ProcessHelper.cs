using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using DalviVia.WF.Logging;

namespace DalviVia.Utils
{
    /// <summary>
    /// Watches other programs by name.
    /// </summary>
    public static class ProcessHelper
    {
        private const int PollInterval = 500;

        /// <summary>
        /// The process table of Linux; where it exists, processes are found by their command line,
        /// because a program run by Mono is named "mono" by the system.
        /// </summary>
        private const string ProcFolder = "/proc";

        /// <summary>
        /// Runs onExit once every process named processName (with or without ".exe") that runs
        /// now has exited, on a background thread that looks every half second; when none runs,
        /// onExit runs at once on the calling thread. A program run by Mono counts under the
        /// name of its exe. A failure of onExit is logged.
        /// </summary>
        public static void SetActionOnExit(Action onExit, string processName)
        {
            if (onExit == null)
            {
                throw new ArgumentNullException(nameof(onExit));
            }

            string name = processName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                ? processName.Substring(0, processName.Length - 4)
                : processName;

            List<int> ids = FindProcessIds(name);
            if (ids.Count == 0)
            {
                GlobalLogger.Instance.Warning("ProcessHelper: " + name + " is not running");
                Invoke(onExit);
                return;
            }

            var watcher = new Thread(() =>
            {
                while (ids.Exists(id => IsRunning(id, name)))
                {
                    Thread.Sleep(PollInterval);
                }

                GlobalLogger.Instance.Info("ProcessHelper: " + name + " has exited");
                Invoke(onExit);
            })
            { IsBackground = true, Name = "Exit of " + name };
            watcher.Start();
        }

        private static void Invoke(Action onExit)
        {
            try
            {
                onExit();
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e, "ProcessHelper");
            }
        }

        private static List<int> FindProcessIds(string name)
        {
            var ids = new List<int>();
            if (Directory.Exists(ProcFolder))
            {
                foreach (string folder in Directory.GetDirectories(ProcFolder))
                {
                    if (int.TryParse(Path.GetFileName(folder), out int id) && HasName(ReadCommandLine(id), name))
                    {
                        ids.Add(id);
                    }
                }

                return ids;
            }

            foreach (var process in Process.GetProcessesByName(name))
            {
                ids.Add(process.Id);
                process.Dispose();
            }

            return ids;
        }

        private static bool IsRunning(int id, string name)
        {
            if (Directory.Exists(ProcFolder))
            {
                return HasName(ReadCommandLine(id), name);
            }

            try
            {
                using (var process = Process.GetProcessById(id))
                {
                    return !process.HasExited;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// The arguments the process was started with; none for a process that is gone or has
        /// exited and waits to be reaped.
        /// </summary>
        private static string[] ReadCommandLine(int id)
        {
            try
            {
                string text = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(ProcFolder, id.ToString(), "cmdline")));
                return text.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// True when the program started is name (name.exe), or when a mono runtime was started
        /// with name.exe as its first argument that is not an option.
        /// </summary>
        private static bool HasName(string[] commandLine, string name)
        {
            if (commandLine.Length == 0)
            {
                return false;
            }

            if (IsNamed(commandLine[0], name))
            {
                return true;
            }

            if (!Path.GetFileName(commandLine[0]).StartsWith("mono", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            for (int i = 1; i < commandLine.Length; i++)
            {
                if (!commandLine[i].StartsWith("-", StringComparison.Ordinal))
                {
                    return commandLine[i].EndsWith(".exe", StringComparison.OrdinalIgnoreCase) && IsNamed(commandLine[i], name);
                }
            }

            return false;
        }

        private static bool IsNamed(string path, string name)
        {
            string file = Path.GetFileName(path.Replace('\\', '/'));
            if (file.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                file = file.Substring(0, file.Length - 4);
            }

            return string.Equals(file, name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
