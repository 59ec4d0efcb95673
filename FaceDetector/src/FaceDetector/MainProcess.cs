/*
 * Registers a callback to run when a particular external process, found by a fixed name prefix,
 * exits.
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
                var cnt = Process.GetProcesses().Count(x => x.ProcessName.StartsWith("VeriScan"));
                // The callback is attached only when exactly one matching process is running. Zero
                // matches, several matches, or any exception leave it silently unregistered.
                if (cnt == 0)
                {
                    return;
                }
                if (cnt > 1)
                {
                    return;
                }

                var proc = Process.GetProcesses().FirstOrDefault(x => x.ProcessName.StartsWith("VeriScan"));
                if (proc == null)
                {
                    return;
                }

                // Exited fires only when EnableRaisingEvents is set.
                proc.EnableRaisingEvents = true;
                proc.Exited += (s, o) => { action?.Invoke(); };
            }
            catch (Exception) { }
        }
    }
}
