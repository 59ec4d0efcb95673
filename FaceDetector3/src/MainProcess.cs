/*
 * Registers a callback that runs when a watched external process exits. The callback is attached
 * only when exactly one running process has a name starting with the fixed prefix. With no such
 * process, with several, or on any exception, nothing is registered and no error is raised.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace FaceDetector
{
    public class MainProcess
    {
        public static void OnExit(Action action)
        {
            try
            {

                int count = Process.GetProcesses().Count(x => x.ProcessName.StartsWith("VeriScan"));
                if (count == 0)
                    return;

                if (count > 1)
                    return;

                Process process = Process.GetProcesses().FirstOrDefault(x => x.ProcessName.StartsWith("VeriScan"));

                if (process == null)
                    return;

                process.EnableRaisingEvents = true;

                process.Exited += (s, o) =>
                {
                    action?.Invoke();
                };
            }
            catch (Exception ex)
            {

            }
        }
    }
}
