/*
 * Window shown while the magnetic stripe reader or the barcode scanner is still searching. It
 * lists the port names of readers that are not yet connected. The constructor fills the list once,
 * then starts a loop that refreshes it every 500 ms until both searches end or the token is
 * cancelled, and then closes the window. Closing through the button or the window itself cancels
 * the token and sets DialogResult to true.
 */
using SELVARIA.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DalviVia.Utils;

namespace SELVARIA.MainWorkItemBase.WaitingConnectionForm
{
    public partial class WaitingConnectionForm : Window
    {
        /// <summary>
        /// Dispatcher of the thread that created the window. The list update and Close are
        /// marshalled through it.
        /// </summary>
        private Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public WaitingConnectionForm()
        {
            InitializeComponent();
            GetConnectingReaders();
            AutoCloseWindow();
        }
        private void AutoCloseWindow()
        {
            new Task(() =>
             {
                 // Runs until neither reader is searching or StopSearch has cancelled the token.
                 while ((Reader.MagneticStripeReader.SearchReader || Reader.BarcodeScanner.SearchReader) && !_tokenSource.IsCancellationRequested)
                 {
                     Thread.Sleep(500);
                     GetConnectingReaders();
                 }

                 // CloseForm posts Close with BeginInvoke instead of closing directly.
                 CloseForm();
             }, _tokenSource.Token).Run(TaskSchedulerType.UI);
        }
        private void GetConnectingReaders()
        {
            _dispatcher.Invoke(() =>
            {
                // A connected reader contributes an empty string. Trim removes the leftover space,
                // so with the stripe reader connected and the scanner on COM4 the text is "COM4".
                var magPort = Reader.MagneticStripeReader.IsConnected ? string.Empty : Reader.MagneticStripeReader.PortName;
                var barcodePort = Reader.BarcodeScanner.IsConnected ? string.Empty : Reader.BarcodeScanner.PortName;

                ComPortsList.Text = (magPort + " " + barcodePort).Trim();
            });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            StopSearch();
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            StopSearch();
        }
        private void StopSearch()
        {
            // Cancelling lets the background loop exit on its next check.
            _tokenSource.Cancel();
            DialogResult = true;
        }

        public void CloseForm()
        {
            _dispatcher.BeginInvoke(new Action(() => { Close(); }));
        }
    }
}
