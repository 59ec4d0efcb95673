/*
 * Entry point of the reader process. It sets up file logging, allows one running instance through
 * a named mutex, starts the IPC controller, and then blocks until a quit signal arrives. Two
 * sources set the quit event: the controller's exit command, and the action handed to
 * ProcessHelper for WizzForms. When Main resumes, the using blocks dispose the controller and
 * release the mutex. Startup failures are shown to the user in message boxes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using DalviVia.Readers.Gemalto.PageReader.Process.DataInteraction;
using DalviVia.Utils;
using DalviVia.WF.Common.FileSystem;
using DalviVia.WF.Logging;
using UIMessage = DalviVia.UI.Message;

namespace DalviVia.Readers.Gemalto.PageReader.Process
{
    internal class Program
    {
        //Exit value is exposed for UnitTests
        internal static bool Exit { get; private set; }

        private static void Main(string[] args)
        {
            InitLogs();
            var quitEvent = new ManualResetEvent(false);
            // The action sets Exit, logs and signals quitEvent. The logger is reached with ?.
            // because InitLogs may have failed before assigning it.
            ProcessHelper.SetActionOnExit(() =>
                                              {
                                                  Exit = true;
                                                  GlobalLogger.Instance?.Warning("WizzForms.exe has just exited");
                                                  quitEvent?.Set();
                                              }, "WizzForms");
            try //Add try catch: if it throw exception during start we should log it
            {
                // The assembly's full name is the mutex name, so every copy of this same assembly
                // competes for one mutex.
                var mutexName = Assembly.GetExecutingAssembly().FullName;
                using (var mutex = new Mutex(true, mutexName, out var canCreateMutex))
                {
                    // canCreateMutex is false when the named mutex already existed, meaning
                    // another copy is running; this one shows a warning and returns.
                    if (!canCreateMutex)
                    {
                        UIMessage.Warning("Gemalto Reader Is Busy", "Warning");
                        return;
                    }

                    using (var ipcClient = new IpcClientController(quitEvent))
                    {
                        // Init returns false when either pipe failed to connect within its wait.
                        // The error box is shown, and then the controller is disposed on leaving
                        // the using block.
                        if (ipcClient.Init())
                        {
                            //After this point application is in endless loop
                            //processing commands from the _PIPE_COMMAND
                            //writing the data to the _PIPE_Data
                            //exit will be initated from Wizzforms.exe

                            //Next statement is declared to avoid code analysis warins
                            GC.KeepAlive(mutex);
                            // Blocks the main thread with no timeout. All further work happens on
                            // the pipe and reader threads until the quit event is set.
                            quitEvent.WaitOne();
                        }
                        else
                        {
                            UIMessage.Error("Gemalto Reader IPC Is Busy", "Error");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any startup exception is logged, if a logger exists, and shown to the user; the
                // process then ends normally.
                GlobalLogger.Instance?.Exception(ex, "", nameof(Main));
                UIMessage.Error("Gemalto Reader is unavailable. Reason: " + ex.Message, "Error");
            }
        }

        /// <summary>
        /// Logs go to a folder under the machine-wide application data directory, which is created
        /// with permissions before the file logger is assigned.
        /// </summary>
        private static void InitLogs()
        {
            var mainDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            String basePath = Path.Combine(mainDir, "Nautilus\\WizzForms\\Logs\\Readers\\Gemalto");
            try
            {
                DirectryCreator.CreateDirWithPermissions(basePath);
                GlobalLogger.Instance = new SimpleFileLogger(basePath, "GemaltoLog");
                GlobalLogger.Instance.Command("Start");
            }
            catch (Exception ex)
            {
                // On failure GlobalLogger.Instance is not assigned here, so later logging in Main
                // relies on its ?. guards.
                UIMessage.Error("Cannot create the log folder " + basePath + ". The reason: " + ex.Message, "Error");
                return;
            }
        }
    }
}
