/*
 * Logs each notification title and shows queued notifications one at a time in a single reused
 * Balloon window. Notify logs first, then, unless Disable is set, enqueues under a lock. The item
 * that makes the queue non-empty starts a background task that drains it. For each item, that task
 * shows the balloon and waits until BaloonDissapeared is set or about three seconds pass. The
 * Balloon lives on its own STA thread running a dispatcher loop; later items are marshalled onto
 * that dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using DalviVia.WF.Logging;

namespace DalviVia.UI.Notifications
{
    public class NotificationManager : IDisposable
    {
        private static NotificationManager _instance;
        /// <summary>
        /// Created on first access; the private constructor leaves Instance as the only way to
        /// obtain one.
        /// </summary>
        public static NotificationManager Instance => _instance ?? (_instance = new NotificationManager());

        //Texto, título, ícono
        private Queue<Tuple<string, string, ToolTipIcon>> _queue;

        private Task _queueManager;
        /// <summary>
        /// Polled by WaitForBaloon, which resets it to false when seen, so each signal ends only
        /// one wait.
        /// </summary>
        private bool BaloonDissapeared = false;

        private NotificationManager()
        {
            _queue = new Queue<Tuple<string, string, ToolTipIcon>>();
        }

        public void Dispose()
        {
            _queue.Clear();
        }

        private void StartQueueManager()
        {
            // A running drain task is left alone, since it will pick up newly queued items itself.
            if (_queueManager != null && _queueManager.Status == TaskStatus.Running)
                return;
            _queueManager = new Task(() =>
            {
                while (true)
                {
                    Tuple<string, string, ToolTipIcon> item;
                    lock (_queue)
                    {
                        // The task clears its reference and exits inside the lock, so a Notify
                        // that enqueues afterwards sees Count 1 and starts a fresh task.
                        if (_queue.Count == 0)
                        {
                            _queueManager = null;
                            return;
                        }
                        item = _queue.Dequeue();
                    }
                    // Showing and waiting happen outside the lock, so Notify callers are not
                    // blocked during the wait.
                    ShowBaloon(item);
                    WaitForBaloon();
                }
            });
            _queueManager.Start();
        }

        private void WaitForBaloon()
        {
            //Parametros para cancelar la espera
            //Esto se agregó en caso en que el evento del baloon no se dispate por algún motivo. Asegurarse que la duración puesta alla es mayor que lo que dura el baloon
            int maxSec = 3;
            int waitPeriodMilliSec = 1000;
            int timeIntervals = 100;
            int actualEllapsedIntervals = 0;
            // The limit is 3 * 1000 = 3000 ms, reached in 100 ms steps, which is at most 30
            // sleeps.
            while (actualEllapsedIntervals < (maxSec * waitPeriodMilliSec))
            {
                if (BaloonDissapeared)
                {
                    BaloonDissapeared = false;
                    break;
                }
                else
                {
                    Thread.Sleep(timeIntervals);
                    actualEllapsedIntervals += timeIntervals;
                }
            }
        }

        private Balloon notify;

        private void ShowBaloon(object obj)
        {
            Tuple<string, string, ToolTipIcon> item = (Tuple<string, string, ToolTipIcon>)obj;
            // The first item creates the window on a new STA thread with its own dispatcher, which
            // a WPF window requires.
            if (notify == null)
            {
                Thread t = new Thread(() =>
                {
                    try
                    {
                        SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
                        notify = new Balloon();
                        notify.SetData(item);
                        // Closing the window shuts down this thread's dispatcher, so
                        // Dispatcher.Run returns and the thread ends.
                        notify.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                        notify.Focusable = false;
                        notify.ShowActivated = false;
                        notify.Show();
                        Dispatcher.Run();
                    }
                    catch (Exception)
                    {
                        // After a failure the reference is cleared, so the next item tries again
                        // on a new thread.
                        notify = null;
                    }
                });
                t.SetApartmentState(ApartmentState.STA);
                // As a background thread, it does not keep the process alive on exit.
                t.IsBackground = true;
                t.Start();
            }
            else
            {
                // Invoke runs on the balloon's thread and blocks the queue task until SetData and
                // Show have finished.
                notify?.Dispatcher.Invoke(new Action(() =>
                {
                    notify.SetData(item);
                    notify.Show();
                }));
            }
        }

        #region Públicos

        private bool _disable;

        public bool Disable
        {
            get { return _disable; }
            set
            {
                if (value == _disable)
                    return;
                _disable = value;
            }
        }

        public void NotifyInfo(string text, string title = "")
        {
            Notify(text, title, ToolTipIcon.Info);
        }

        public void NotifyWarn(string text, string title = "")
        {
            Notify(text, title, ToolTipIcon.Warning);
        }

        public void NotifyError(string text, string title = "")
        {
            Notify(text, title, ToolTipIcon.Error);
        }

        /// <summary>
        /// Only a non-empty title is logged, never the text. Error and Warning map to their levels;
        /// every other icon logs as Info.
        /// </summary>
        public void Notify(string text, string title, ToolTipIcon tipIcon)
        {
            //Antes de validar el disable, hay que guardar el Log
            if (!string.IsNullOrEmpty(title))
                switch (tipIcon)
                {
                    case ToolTipIcon.Error:
                        GlobalLogger.Instance.Error(title);
                        break;
                    case ToolTipIcon.Warning:
                        GlobalLogger.Instance.Warning(title);
                        break;
                    default:
                        GlobalLogger.Instance.Info(title);
                        break;
                }

            //Si está desactivado no muestra el baloon
            if (Disable)
                return;

            Tuple<string, string, ToolTipIcon> item = new Tuple<string, string, ToolTipIcon>(text, title, tipIcon);
            lock (_queue)
            {
                _queue.Enqueue(item);
                // Count 1 means the queue was empty before this item, so no drain task is left to
                // process it.
                if (_queue.Count == 1)
                    StartQueueManager();
            }
        }

        #endregion
    }
}
