using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DalviVia.WF.Logging;

namespace DalviVia.UI
{
    /// <summary>
    /// Waiter class contains all of the proper executions necessary to launch a windoww in the center
    /// of the program. There are overloaded methods that all accept an Action. With the waiter
    /// window you can execute functions that will continue once complete and also return a task
    /// when complete.
    /// </summary>
    public class Waiter
    {
        /// <summary>
        /// Gets or sets the window.
        /// </summary>
        /// <value>The window.</value>
        public WaitWindow Window { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is showing.
        /// </summary>
        /// <value><c>true</c> if this instance is showing; otherwise, <c>false</c>.</value>
        public static bool IsShowing { get; private set; }

        private Action _action;

        /// <summary>
        /// Initializes a new instance of the <see cref="Waiter"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        public Waiter(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Waiter"/> class.
        /// </summary>
        public Waiter()
        {
        }

        /// <summary>
        /// Executes the specified action with a Windows window.
        /// </summary>
        /// <param name="action">The action.</param>
        public void Start(Action action)
        {
            _action = action;
            Start();
        }

        /// <summary>
        /// Executes the specified action with a Windows window.
        /// </summary>
        public void Start()
        {
            Show();

            // The continuation runs whether the action completes, faults or is cancelled, so the
            // window closes in every case, off the UI thread.
            Task.Factory.StartNew(_action).ContinueWith(t =>
            {
                Close();
            });
        }

        /// <summary>
        /// Use this method to call the action and async await the completion
        /// of the Task. Nothing is started while a waiter window is already showing.
        /// </summary>
        /// <param name="waiterText">(string waiterText) The waiter text. Waiter text is the text displayed in the waiter window</param>
        /// <returns>void (task)</returns>
        public async Task StartAwait(string waiterText = "Processing...")
        {
            // IsShowing is static, so a window opened by any Waiter makes this call return without
            // running the action.
            if (IsShowing)
            {
                return;
            }

            Show(waiterText);

            // The awaited task is the continuation, which never reads t, so an exception from the
            // action does not reach the caller.
            await Task.Factory.StartNew(_action).ContinueWith(t => { Close(); });
        }

        /// <summary>
        /// Opens the Waiter Window
        /// </summary>
        /// <param name="waiterText">(string waiterText) = "Processing..."</param>
        private void Show(string waiterText = "Processing...")
        {
            // Start has no IsShowing check of its own, so the showing state is reset here before a
            // new window opens.
            if (IsShowing)
            {
                Close();
            }

            GlobalLogger.Instance.Info($"Waiter Shown: {waiterText}");

            // CurrentDispatcher belongs to the calling thread, so the window is created on
            // whichever thread calls Show.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                if (Application.Current.MainWindow == null)
                {
                    Window = new WaitWindow();
                }
                else
                {
                    Window = new WaitWindow
                    {
                        Owner = Application.Current.MainWindow
                    };
                }

                Window.WaiterText.Text = waiterText ?? "Processing...";
                IsShowing = true;
                Window.Show();
            });
        }

        /// <summary>
        /// Closes the Waiter Window
        /// </summary>
        public void Close()
        {
            // This can run on a pool thread, so closing goes through the window's own dispatcher;
            // Window is null if Show never ran.
            Window?.Dispatcher.Invoke(Window.Close);
            IsShowing = false;
            GlobalLogger.Instance.Info("Waiter Closed");
        }
    }
}
