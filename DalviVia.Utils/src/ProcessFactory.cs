using System;
using System.Diagnostics;
using System.IO;
using DalviVia.WF.Logging;

namespace DalviVia.Utils
{
    /// <summary>
    /// Starts the helper programs that lie beside the running program.
    /// </summary>
    public static class ProcessFactory
    {
        /// <summary>
        /// Starts name.exe from the folder of the running program (its application base), with
        /// that folder as working folder, no console window and EnableRaisingEvents on, so that
        /// Exited is raised. Under Mono the exe is started through the "mono" runtime. Returns
        /// null, and logs why, when the exe is missing or cannot be started. native tells whether
        /// the exe was started by itself (false when started through mono).
        /// </summary>
        public static Process StartProcess(string name, out bool native)
        {
            native = Type.GetType("Mono.Runtime") == null;

            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string fileName = name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name : name + ".exe";
            string exe = Path.Combine(folder, fileName);
            if (!File.Exists(exe))
            {
                GlobalLogger.Instance.Error("ProcessFactory: " + exe + " is missing");
                return null;
            }

            var info = native ? new ProcessStartInfo(exe) : new ProcessStartInfo("mono", "\"" + exe + "\"");
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.WorkingDirectory = folder;

            var process = new Process { StartInfo = info, EnableRaisingEvents = true };
            try
            {
                process.Start();
                GlobalLogger.Instance.Info("ProcessFactory: started " + fileName + ", id " + process.Id);
                return process;
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e, "ProcessFactory: cannot start " + exe);
                process.Dispose();
                return null;
            }
        }
    }
}
