/*
 * Manages two shared serial-port readers, one for the magnetic stripe reader and one for the 2D
 * barcode scanner, each created once on first access and reading and writing its port name and
 * settings through delegates over MainWorkItemBaseSettings.Default. RefreshNativeReader compares
 * the open native reader with the configured port and drops it if they differ. When the port name
 * contains "COM" it starts a background retry loop (StartConnection) and queues a dispatcher
 * callback (ShowWaitingConnectionForm). The loop sets the static _showWin flag after repeated
 * failures, and the callback then shows one modal waiting form shared by both readers. Closing the
 * form stops both searches, and Dispose cancels the loop and releases the native reader.
 */
using SELVARIA.MainWorkItemBase.WaitingConnectionForm;
using SELVARIA.Shared;
using SELVARIA.UICommands;
using DalviVia.Utils;
using DalviVia.WF.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;


namespace SELVARIA.MainWorkItemBase
{
    public sealed class Reader : IDisposable
    {
        /// <summary>
        /// Each instance has its own factory, and a null result from CreateReader counts as a
        /// failed attempt.
        /// </summary>
        private        CardReaderFactory _factory = new CardReaderFactory();
        
        /// <summary>
        /// Shared static settings that the waiting-form callback uses to clear a device name after
        /// the user interrupts a connection.
        /// </summary>
        private static MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings.Default;
        private static object _sync = new object();
            
        /// <summary>
        /// Shared by both readers: RefreshNativeReader clears it when a search starts, the
        /// connection loop sets it after more than three failed attempts, and the dispatcher
        /// callback reads it to decide whether to show the form.
        /// </summary>
        private static bool _showWin;
        /// <summary>
        /// At most one waiting form exists for both readers; while it is non-null the callback loop
        /// stops.
        /// </summary>
        private static WaitingConnectionForm.WaitingConnectionForm _win;

        /// <summary>
        /// Null means no reader is open; the background loop assigns it and RemoveReader clears it.
        /// </summary>
        private global::Shared.CardReader _native;

        /// <summary>
        /// Cancelled only in Dispose; its token also goes to the Task constructor, so a task that
        /// has not started is cancelled too.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        public readonly string DisplayName = "COM Port";

        private Action<string>              _portNameSetter;
        private Action<SerialPortSettings>  _portSettingsSetter;
        private Func<string>                _portNameGetter;
        private Func<SerialPortSettings>    _portSettingsGetter;

        private static Reader _magneticStripeReader = null;
        public static Reader MagneticStripeReader
        {
            get
            {
                if (_magneticStripeReader == null)
                {
                    MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings.Default;
                  
                    _magneticStripeReader = new Reader(
                        name =>
                        {
                            cfg.ReadingDevice = name;
                        },
                        settings =>
                        {
                            cfg.COMPort = settings;
                        },
                        () => cfg.ReadingDevice,
                        () => cfg.COMPort,
                        SELVARIA.UICommands.UICommands_Resources.Magnetic_Stripe_Reader
                    );
                }
                
                return _magneticStripeReader;
            }
        }
        private static Reader _barcodeScanner = null;
        public static Reader BarcodeScanner
        {
            get
            {
                if (_barcodeScanner == null)
                {
                    MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings.Default;
                    
                    _barcodeScanner = new Reader(
                        name =>
                        {
                            // Takes the new name unless the stored barcode device is non-empty and
                            // equal to ReadingDevice, in which case it clears it. Example: both
                            // are "COM3" and "COM4" is set, so BarcodeDevice becomes empty.
                            if (cfg.BarcodeDevice == String.Empty || cfg.BarcodeDevice != cfg.ReadingDevice)
                            {
                                cfg.BarcodeDevice = name;
                            }
                            else
                            {
                                cfg.BarcodeDevice = String.Empty;
                            }
                        },
                        settings =>
                        {
                            cfg.BarcodePort = settings;
                        },
                        () =>
                        {
                            // Never returns the stripe reader's port; when the two collide it
                            // clears BarcodeDevice in memory without saving and returns empty.
                            if (cfg.BarcodeDevice == String.Empty || cfg.BarcodeDevice != cfg.ReadingDevice)
                            {
                                return cfg.BarcodeDevice;
                            }
                            else
                            {
                                cfg.BarcodeDevice = String.Empty;

                                return String.Empty;
                            }
                        },
                        () => cfg.BarcodePort,
                        SELVARIA.UICommands.UICommands_Resources._2D_Barcode_Scanner
                    );
                }
                return _barcodeScanner;
            }
        }

        /// <summary>
        /// Raised once for each Loaded event of the current native reader, through OnDataLoaded.
        /// </summary>
        public event global::Shared.CardReader.LoadedEventHandler DataLoaded;

        public bool CanCollectImage { get; set; }
        /// <summary>
        /// Set true by the connection loop after a reader opens, and set false by
        /// RefreshNativeReader.
        /// </summary>
        public bool IsConnected     { get; set; }
        /// <summary>
        /// True while a connection loop should keep running; clearing it ends the loop at its next
        /// check and blocks a second search from starting.
        /// </summary>
        public bool SearchReader    { get; set; }
        public string PortName
        {
            get { return _portNameGetter(); }
            set
            {
                // Every assignment persists all of MainWorkItemBaseSettings, not only this value.
                _portNameSetter(value);
                MainWorkItemBaseSettings.Default.Save(true);
            }
        }
        public SerialPortSettings PortSettings
        {
            get { return _portSettingsGetter(); }
            set
            {
                _portSettingsSetter(value);
                MainWorkItemBaseSettings.Default.Save(true);
            }
        }
        
        /// <summary>
        /// Private, so the two static properties are the only way to get an instance.
        /// </summary>
        private Reader(Action<string> portNameSetter, Action<SerialPortSettings> portSettingsSetter, Func<string> portNameGetter, Func<SerialPortSettings> portSettingsGetter, string displayName)
        {
            _portNameSetter     = portNameSetter;
            _portSettingsSetter = portSettingsSetter;
            _portNameGetter     = portNameGetter;
            _portSettingsGetter = portSettingsGetter;
            DisplayName         = displayName;
        }
        
        public void RefreshNativeReader()
        {
            if (_native != null)
            {
                // If the port setting changed or the device became unavailable, the reader is
                // dropped and the flags are reset so a new search can start below.
                if (PortName != _native.ID || !_native.IsAvailable)
                {
                    GlobalLogger.Instance.Info("RefreshNativeReader(): RemoveReader(" + PortName + ")");
                    RemoveReader();
                    IsConnected = false;
                    SearchReader = false;
                }
            }

            if (_native != null)
            {
                GlobalLogger.Instance.Info("RefreshNativeReader(): " + PortName + " is opened");
                return;
            }
            
            // Names that are empty or lack "COM" skip the search and fall through to mark the
            // reader disconnected.
            if (!string.IsNullOrEmpty(PortName) && PortName.Contains("COM"))
            {
                if (SearchReader)
                {
                    GlobalLogger.Instance.Info("RefreshNativeReader(): Search already started");
                    return;
                }

                SearchReader = true;
                // Reset so the form only appears after this search has itself failed several
                // times.
                _showWin = false;
                GlobalLogger.Instance.Info("RefreshNativeReader(): StartConnection");
                StartConnection();
                // The callback is queued after the loop starts and runs later on the dispatcher.
                ShowWaitingConnectionForm();
            
                return;
            }

            IsConnected = false;
            SearchReader = false;
        }


        public void StartConnection()
        {
            new Task
            (
                () =>
                {
                    int iter = 0;
                    // Ends when a reader opens, when SearchReader is cleared by Dispose, the
                    // waiting form or RefreshNativeReader, or when the token is cancelled.
                    while (_native == null && SearchReader && !_tokenSource.IsCancellationRequested)
                    {
                        iter++;
                        GlobalLogger.Instance.Info(string.Format("Open {0}. Attempts: {1}", PortName, iter));

                        _native = _factory.CreateReader(PortName, PortSettings);
                        if (_native == null)
                        {
                            // Each failure waits one second. iter is incremented before the check,
                            // so the fourth failure (iter 4 > 3) sets _showWin about four seconds
                            // in.
                            Thread.Sleep(1000);
                            if (iter > 3 && !_showWin)
                            {
                                _showWin = true;
                            }
                        }
                        else
                        {
                            // The handler is attached before the reader is enabled, then the flags
                            // mark the search finished.
                            _native.Loaded += OnDataLoaded;
                            _native.Enabled = true;
                            IsConnected = true;
                            SearchReader = false;
                        }
                    }
                },
                _tokenSource.Token
            ).Run(TaskSchedulerType.WorkItemPool);
        }

        /// <summary>
        /// The lock serialises the callbacks that both readers queue. Inside it, the loop runs
        /// while either reader is searching and no form is open, and it shows the modal form once
        /// _showWin is set.
        /// </summary>
        public void ShowWaitingConnectionForm()
        {
            Dispatcher.CurrentDispatcher.BeginInvoke((Action) (() =>
            {
                lock (_sync)
                {
                    while (_win == null && (_barcodeScanner.SearchReader || _magneticStripeReader.SearchReader))
                    {
                        if (_showWin)
                        {
                            GlobalLogger.Instance.Info("WaitingConnectionForm is shown");
                            _win = new WaitingConnectionForm.WaitingConnectionForm();
                            _win.ShowDialog();
                            // On a true result, each reader that is still searching and not
                            // connected gets its default item set to None and its device name
                            // cleared and saved.
                            if (_win.DialogResult == true)
                            {
                                if (!_magneticStripeReader.IsConnected && _magneticStripeReader.SearchReader)
                                {
                                    GlobalLogger.Instance.Info("PortName: " + _magneticStripeReader.PortName + ". Connection attempt interrupted by user. The default port is set to None");
                                    SerialPortCommand.MagneticStripeReader.SetDefaultItem(SerialPortInfo.None);
                                    cfg.ReadingDevice = string.Empty;
                                    cfg.Save(true);
                                }
                                if (!_barcodeScanner.IsConnected  && _barcodeScanner.SearchReader)
                                {
                                    GlobalLogger.Instance.Info("PortName: " + _barcodeScanner.PortName + ". Connection attempt interrupted by user. The default port is set to None");
                                    SerialPortCommand.BarcodeScanner.SetDefaultItem(SerialPortInfo.None);
                                    cfg.BarcodeDevice = string.Empty;
                                    cfg.Save(true);
                                }
                            }
                            
                            // Runs for any dialog result: both searches are stopped, which ends
                            // both background loops at their next check and also ends this while
                            // loop.
                            _win = null;
                            _barcodeScanner.SearchReader = false;
                            _magneticStripeReader.SearchReader = false;
                            GlobalLogger.Instance.Info("WaitingConnectionForm is closed");
                        }
                    }

                    // Runs once after the loop exits, while the lock is still held.
                    Thread.Sleep(200);
                }
            }));
        }

        /// <summary>
        /// Returns at once when no reader is open; otherwise it detaches the handler before
        /// disposing, so no further data reaches DataLoaded.
        /// </summary>
        public void RemoveReader()
        {
            if (_native == null)
                return;

            _native.Loaded -= OnDataLoaded;
            _native.Dispose();
            _native = null;
        }

        /// <summary>
        /// Forwards the payload unchanged; with no subscribers nothing happens.
        /// </summary>
        private void OnDataLoaded(object data)
        {
            if (DataLoaded != null)
                DataLoaded(data);
        }

        public void Dispose()
        {
            // The flag is cleared and the token cancelled before the reader is released, so the
            // loop stops at its next check.
            SearchReader = false;
            _tokenSource.Cancel();
            RemoveReader();
        }
    }
}
