/*
 * Finds E-Seek devices by probing every serial port except the two configured for the reading
 * device and the barcode scanner. LookForNewEssek starts one Seek task per remaining port, waits
 * up to 1.5 s, and then collects the names returned by the tasks that have finished. Seek opens
 * the port, sends the framed "<SERIAL:>" command and accepts the port if any two characters come
 * back. Every failure, whether an open, write, cancel, timeout or read error, is treated as "not
 * an E-Seek" and yields null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.Threading.Tasks;
using SELVARIA.MainWorkItemBase;
using DalviVia.WF.Logging;

namespace SELVARIA.EseekUtils
{
    class EseekSeeker
    {
        /// <summary>
        /// Set to true on the first search and not reset anywhere in this class.
        /// </summary>
        public static bool IsSearchStarted { get; private set; } = false;
        public List<string> LookForNewEssek()
        {
            IsSearchStarted = true;
            var portNames = SerialPort.GetPortNames().ToList();
            // Remove deletes only the first match, and does nothing if the configured name is
            // empty or not in the list.
            portNames.Remove(cfg.ReadingDevice);
            portNames.Remove(cfg.BarcodeDevice);

            try
            {
                // The token cancels pending writes after 1500 ms, or 3000 ms under a debugger so
                // stepping through does not abort them; the WaitAll limit below stays at 1500 ms.
                var cts = new CancellationTokenSource(1500 * (Debugger.IsAttached ? 2 : 1));

                //тайм-аут задачи на COM-порт
                var tasks = portNames.Select(p => Task.Run(() => Seek(p, cts.Token))).ToArray();
                // WaitAll gives up after 1500 ms. Tasks still running keep going in the background
                // and are left out of the result.
                if (!Task.WaitAll(tasks, 1500)) 
                {
                    GlobalLogger.Instance.Warning("E-Seek: Auto Search: 1.5s timeout");
                }

                // Only completed tasks are read, so Result does not block. Ports that answered
                // null or empty are dropped.
                var devices = tasks.Where(task => task.IsCompleted && !string.IsNullOrEmpty(task.Result)).Select(t => t.Result).ToList();
                if (devices.Count > 0)
                    GlobalLogger.Instance.Info("E-Seek devices: " + string.Join(", ", devices));
                return devices;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "E-Seek: Auto Search exc");
            }
            // Reached only when an exception was caught above.
            return new List<string>();
        }

        string Seek(string comPport, CancellationToken token)
        {
            try
            {   //open serial port for communication with E-Seek device
                using (SerialPort serialPort = new SerialPort(comPport) { ReadTimeout = 500, WriteTimeout = 500 })
                {
                    try
                    {
                        serialPort.Open();
                        char c1 = (char)1; char c4 = (char)4;
                        // The command is framed by the ASCII control characters 1 (SOH) and 4
                        // (EOT).
                        string command = c1 + "<SERIAL:>" + c4;
                        byte[] buf = Encoding.ASCII.GetBytes(command);
                        // ASCII encodes one byte per character, so command.Length equals
                        // buf.Length. Wait(token) throws when the token is cancelled, and the
                        // catch below turns that into null.
                        serialPort.BaseStream.WriteAsync(buf, 0, command.Length).Wait(token);
                    }
                    catch (Exception)
                    {
                        return null; //seems not to be Eseek
                    }
                    if (token.IsCancellationRequested)
                        return null;

                    // read "<3"
                    try
                    {
                        // Each read may wait up to the 500 ms ReadTimeout. The characters are
                        // consumed but not checked.
                        serialPort.ReadChar();
                        serialPort.ReadChar();
                    }
                    catch (TimeoutException)
                    {
                        return null; //seems not to be Eseek
                    }
                    catch (Exception ex)
                    {
                        GlobalLogger.Instance.Exception(ex, "CheckForEseek: read char");
                        return null; //seems not to be Eseek
                    }
                    // Reached only when both characters arrived.
                    return comPport;
                }
            }
            catch (Exception ex)
            {
                //port may be busy with software
                //access denied
                GlobalLogger.Instance.Exception(ex, "CheckForEseek: serial port");
                return null; //seems not to be EseeK
            }
        }
        static MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings.Default;
    }
}
