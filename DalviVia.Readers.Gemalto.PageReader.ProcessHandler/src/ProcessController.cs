/*
 * Starts the external page reader process by name and tracks its lifetime. Init starts the process
 * and subscribes to its Exited event. On exit, the handler disposes this controller and then calls
 * the owner's callback. Dispose waits up to 8 seconds for the process to end before killing it,
 * and UnsubscribeOnExit lets the owner stop the process without that callback running.
 */
using System;
using System.Diagnostics;
using DalviVia.Utils;
using DalviVia.WF.Logging;

namespace DalviVia.Readers.Gemalto.PageReader.ProcessHandler
{
    class ProcessController : IDisposable
    {
        #region fields & properties
        private const string procName = "GemaltoPageReader";
        private Process proc;
        private readonly Action onExited;

        /// <summary>
        /// False when not started, after Dispose, or once the process has exited.
        /// </summary>
        internal bool IsAlive => (proc?.HasExited == false);
        #endregion fields & properties

        internal ProcessController(Action onExited)
        {
            this.onExited = onExited;
        }

        public void Dispose()
        {
            try
            {
                if (proc == null)
                    return;

                if (proc.HasExited != true)
                {
                    // The 8000 ms grace period lets the process end by itself; if it is still
                    // running afterwards it is killed.
                    var result = proc.WaitForExit(8000);
                    GlobalLogger.Instance.Info($"GemaltoReaderServer: Process: Dispose: WaitForExit Timeout 8s: {result}");
                    if (!result)
                        proc.Kill();
                }
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
            try
            {
                proc?.Dispose();
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
            // Cleared even when disposal threw, so IsAlive reports false afterwards.
            proc = null;
        }

        internal bool Init()
        {
            // A null process means the start failed, and no exit handler is attached; the out flag
            // is not used here.
            proc = ProcessFactory.StartProcess(procName, out bool win);
            if (proc == null)
                return false;
            // Must be detached with UnsubscribeOnExit before a planned shutdown, or that shutdown
            // also runs onExited.
            proc.Exited += onExitedHandler;
            return true;
        }

        internal void UnsubscribeOnExit()
        {
            if (proc != null)
                proc.Exited -= onExitedHandler;
        }

        /// <summary>
        /// Dispose runs before the callback, so a callback that starts a new process does so after
        /// this controller has released the old one.
        /// </summary>
        private void onExitedHandler(object sender, EventArgs e)
        {
            Dispose();
            onExited?.Invoke();
        }
    }
}
