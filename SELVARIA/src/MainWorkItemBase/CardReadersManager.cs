/*
 * Keeps one set of card readers keyed by eReader and sends their data to a single callback.
 * Initialize starts a background thread that wires eseekManager to OnDataLoaded, may start it, and
 * uses the factory to create a reader for each connected type, calling Ready at the end only if
 * ContexMenuIsLoaded is set. In Readers, a null value means the type is known but has no live
 * reader, and AddReader and RemoveReader switch an entry between null and an instance. _pageSerial
 * maps serial strings to reader types; GetActiveReaders rebuilds it and the serial methods look up
 * entries in it. OnDataLoaded sends ServerMessage values to HandleEssekM280, which releases native
 * readers and refreshes them once an image arrives, and passes everything else to the callback.
 */
using SELVARIA.Shared;
using SELVARIA.Shared.Eseek280;
using DalviVia.EseekImageScanner;
using DalviVia.WF.Logging;
using Shared;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalviVia.Readers.Gemalto.Utils;

namespace SELVARIA.MainWorkItemBase {
    public class CardReadersManager : IDisposable {
        /// <summary>
        /// Read once; only CustomizationMode is used, to add demo entries.
        /// </summary>
        static readonly MainWorkItemBaseSettings _mainCfg = MainWorkItemBaseSettings.Default;
        #region Public properties and fields
        /// <summary>
        /// Both paths go to eseekManager on Start, Restart and SendMessage. If both are empty,
        /// RefreshM280 sends Version instead of Refresh when connected and does nothing when not
        /// connected.
        /// </summary>
        public string pathEseekM280_1 { get; set; } = String.Empty;
        public string pathEseekM280_2 { get; set; } = String.Empty;
        private static CardReadersManager _instance;
        private EseekM280Manager eseekManager;
        private CardReaderFactory _factory;
        public static CardReadersManager Instance {
            // Created on first access; the constructor is public, so other instances can still be
            // made.
            get { return _instance ?? (_instance = new CardReadersManager()); }
        }
        public bool InitEseekM280OnWfStart {
            // Reads and writes eseekManager state. Initialize reads it on its worker thread to
            // decide whether to start the manager and whether to tag the log line.
            get => eseekManager.InitOnWfStart;
            set => eseekManager.InitOnWfStart = value;
        }
        /// <summary>
        /// Initialize calls Ready at the end of its thread only when this is true.
        /// </summary>
        public bool ContexMenuIsLoaded = false;
        /// <summary>
        /// True while the Initialize thread or InitReaders runs; InitReadersOnSystemEvents returns
        /// at once while it is set.
        /// </summary>
        private bool IsConnecting = false;
        #endregion

        #region Private members
        private bool isDisposed;
        private Dictionary<string, eReader> _pageSerial;
        /// <summary>
        /// AddReader and IsEnable read by indexer, so a key must be present before they are called;
        /// a null value marks a type with no live reader.
        /// </summary>
        private ConcurrentDictionary<eReader, CardReader> Readers;
        private Action<object> DataLoaded;
        /// <summary>
        /// Invoked without a null check by Initialize, InitReaders and the failure path of
        /// InitReadersOnSystemEvents, so it must be assigned before any of them finish.
        /// </summary>
        public Action Ready;
        #endregion
        #region Constructor,Destructor,Initialization
        public CardReadersManager() {
            _pageSerial = new Dictionary<string, eReader>();
            eseekManager = new EseekM280Manager();
            Readers = new ConcurrentDictionary<eReader, CardReader>();
            // Seeding these three keys with null lets AddReader and IsEnable index them before any
            // device is created.
            Readers.TryAdd(eReader.RegulaTD101BarcodeScanner, null);
            Readers.TryAdd(eReader.MagneticStripeReader, null);
            Readers.TryAdd(eReader.BarcodeScanner, null);
            _factory = new CardReaderFactory();
        }

        public void Dispose() {
            // A second Dispose does nothing; Initialize clears the flag again.
            if (isDisposed == true) return;
            isDisposed = true;
            eseekManager.Stop();
            // ConcurrentDictionary.Keys returns a snapshot, so RemoveReader can assign entries
            // during the loop. After Clear the seeded keys are gone too, and only types that
            // Initialize finds connected come back.
            foreach (var reader in Readers.Keys) {
                RemoveReader(reader);
            }
            Readers.Clear();
        }

        public void Initialize(Action<object> onData) {
            this.DataLoaded = onData;
            isDisposed = false;
            IsConnecting = true;
            // Runs on a new thread so the caller returns at once; IsConnecting stays true until
            // the end of the thread.
            new System.Threading.Thread(() => {
                // The callback is registered before Start so messages sent during startup are
                // routed.
                eseekManager.SetOnDataEvent(OnDataLoaded);
                if (InitEseekM280OnWfStart) {
                    eseekManager.Start(pathEseekM280_1, pathEseekM280_2);
                }
                try {
                    var lst = ReaderInfo.GetConnectedReaders();
                    if (_mainCfg.CustomizationMode == ECustomization.DemoReader) {
                        lst.Add(eReader.DemoReader);
                    }

                    foreach (var id in lst) {
                        // Assigning through the indexer also adds types outside the three seeded
                        // keys.
                        Readers[id] = _factory.CreateReader(id, OnDataLoaded);
                    }
                    // Example: with MagneticStripeReader and BarcodeScanner connected and
                    // InitEseekM280OnWfStart set, the log reads "ReaderManager: InitList:
                    // MagneticStripeReader, BarcodeScanner, ESeekM280".
                    var lgMsg = "ReaderManager: InitList: " + string.Join(", ", lst);
                    if (InitEseekM280OnWfStart) {
                        lgMsg += ", ESeekM280";
                    }

                    GlobalLogger.Instance.Info(lgMsg);
                } catch (AggregateException e) {
                    ErrorHelper.Instance.ProcessException(e);
                } catch (Exception e) {
                    ErrorHelper.Instance.ProcessException(e);
                }
                if (ContexMenuIsLoaded) {
                    Ready();
                }
                IsConnecting = false;
            }).Start();
        }

        public void InitReadersOnSystemEvents(InitType initType) {
            if (IsConnecting) return;
            Task.Run(() => {
                try {
                    InitReaders(initType);
                } catch (Exception e) {
                    ErrorHelper.Instance.ProcessException(e);
                    // If InitReaders throws it leaves IsConnecting true; this clears it and still
                    // signals Ready.
                    if (IsConnecting) {
                        IsConnecting = false;
                        Ready();
                    }
                }
            });
        }

        private void InitReaders(InitType initType) {
            IsConnecting = true;
            // Waits 30 s after a power resume and 10 s after a session unlock; other init types go
            // on at once.
            switch (initType) {
                case InitType.OnPowerResume:
                    System.Threading.Thread.Sleep(30000);
                    break;
                case InitType.SessionUnlock:
                    System.Threading.Thread.Sleep(10000);
                    break;
            }
            eseekManager.KillProccess();
            var lst = ReaderInfo.GetConnectedReaders();
            if (lst.Contains(eReader.MagneticStripeReader)) {
                if (Readers.ContainsKey(eReader.MagneticStripeReader)) {
                    // AddReader only creates a reader when the entry is null, so live readers are
                    // kept. The entry on the next line is recreated together with the magnetic
                    // stripe reader.
                    AddReader(eReader.MagneticStripeReader);
                    AddReader(eReader.RegulaTD101BarcodeScanner);
                }
            }
            if (lst.Contains(eReader.BarcodeScanner) && Readers.ContainsKey(eReader.DocumentScanner)) {
                AddReader(eReader.BarcodeScanner);
            }
            if (lst.Contains(eReader.DocumentScanner) && Readers.ContainsKey(eReader.DocumentScanner)) {
                // The document scanner gets an extra 10 s wait. It is then disposed and recreated
                // even if it is live, while the other types are only created when missing.
                System.Threading.Thread.Sleep(10000); //for DocumentScanner
                RemoveReader(eReader.DocumentScanner);
                AddReader(eReader.DocumentScanner);
            }
            IsConnecting = false;
            Ready();
        }

        public bool IsEnable(eReader key) {
            // A key that was never added throws KeyNotFoundException.
            return Readers[key] != null && Readers[key].Enabled;
        }

        public CardReader GetReader(eReader key) {
            if (Readers.ContainsKey(key)) {
                return Readers[key];
            }
            return null;
        }
        #endregion
        #region Readers methods
        public void AddReader(eReader key) {
            // A live reader is left as it is; a key that is not present throws.
            if (Readers[key] == null) {
                Readers[key] = _factory.CreateReader(key, OnDataLoaded);
            }
        }

        public void RemoveReader(eReader reader) {
            if (!Readers.ContainsKey(reader) || (Readers[reader] == null)) return;
            // The handler is unsubscribed before Dispose so the disposed reader stops feeding
            // OnDataLoaded. The key is kept with a null value so it can be added again later.
            Readers[reader].Loaded -= OnDataLoaded;
            Readers[reader].Dispose();
            Readers[reader] = null;
        }

        public void RefreshM280() {
            try {
                if (eseekManager.IsM280Connected) {
                    if (String.IsNullOrEmpty(pathEseekM280_1) && String.IsNullOrEmpty(pathEseekM280_2)) {
                        eseekManager.SendMessage(ClientEseekCommands.Version, pathEseekM280_1, pathEseekM280_2);
                        System.Threading.Thread.Sleep(100);
                    } else {
                        eseekManager.SendMessage(ClientEseekCommands.Refresh, pathEseekM280_1, pathEseekM280_2);
                    }
                    return;
                }
                if (String.IsNullOrEmpty(pathEseekM280_1) && String.IsNullOrEmpty(pathEseekM280_2)) {
                    return;
                }
                eseekManager.Restart(pathEseekM280_1, pathEseekM280_2);
            } catch (ObjectDisposedException e) {
                GlobalLogger.Instance.Exception(e, "", "RefreshM280");
            } catch (Exception e) {
                GlobalLogger.Instance.Exception(e, "", "RefreshM280");
            }
        }

        public void StartCaptureImageM280(Reader reader) {
            if (!eseekManager.IsM280Connected) {
                GlobalLogger.Instance.Warning($"E-Seek M280: {reader.PortName}; reader isn't connected");
                return;
            }
            // These flags tell the next CaptureImage message to refresh the native reader that is
            // released below.
            if (reader == Reader.MagneticStripeReader) {
                removeReader1 = true;
            }
            if (reader == Reader.BarcodeScanner) {
                removeReader2 = true;
            }
            // Releases the device, pauses 100 ms, then asks eseekManager to capture an image with
            // that reader.
            reader.RemoveReader();
            System.Threading.Thread.Sleep(100);
            eseekManager.SendMessageStartCaptureImage(reader);
        }

        #endregion

        #region Pages methods
        public List<string> GetActiveReaders() {
            // The map is rebuilt on every call, so the list reflects the devices present now.
            RefreshPageReaderCollection();
            return _pageSerial.Keys.ToList();
        }

        private void RefreshPageReaderCollection() {
            _pageSerial.Clear();
            foreach (var serial in ReaderUtils.GetAvailablePageReaders()) {
                // Every page reader serial maps to the MagneticStripeReader key.
                _pageSerial.Add(serial, eReader.MagneticStripeReader);
            }
            foreach (var entry in CardReaderFactory.AvailableRegulaOrESeekM500readersReaders) {
                var key = entry.Key;
                foreach (var serial in entry.Value) {
                    // Dictionary.Add throws on a duplicate key, so a serial must not appear in
                    // more than one source.
                    _pageSerial.Add(serial, key);
                }
            }
            if (_mainCfg.CustomizationMode == ECustomization.DemoReader) {
                _pageSerial.Add("Demo", eReader.MagneticStripeReader);
            }
        }

        public void RemoveBySerial(string serial) {
            // Unknown serials are ignored; the map is only as current as the last GetActiveReaders
            // call.
            if (!_pageSerial.ContainsKey(serial)) {
                return;
            }
            var key = _pageSerial[serial];
            RemoveReader(key);
        }

        public void ActivateBySerial(string serial) {
            if (!_pageSerial.ContainsKey(serial)) {
                return;
            }
            var key = _pageSerial[serial];
            AddReader(key);
        }

        public eReader GetBySerial(string serial) {
            if (!_pageSerial.ContainsKey(serial)) {
                return eReader.Undefined;
            }
            return _pageSerial[serial];
        }
        #endregion

        /// <summary>
        /// Disposes the current reader, if any, and creates a new one through the factory.
        /// </summary>
        public void RefreshReader(eReader key) {
            RemoveReader(key);
            AddReader(key);
        }

        #region Private methods
        /// <summary>
        /// Every reader and eseekManager report here. Null data, or a missing consumer, is logged
        /// and dropped. Exceptions from handling go to ErrorHelper, so a consumer failure does not
        /// reach the reader that raised the data.
        /// </summary>
        void OnDataLoaded(object data) {
            if (data == null) {
                GlobalLogger.Instance.Warning("CardReadersManager: Data = null");
                return;
            }
            if (DataLoaded == null) {
                GlobalLogger.Instance.Warning("CardReadersManager: DataLoaded = null");
                return;
            }
            try {
                var result = data as ServerMessage;
                if (result != null) {
                    HandleEssekM280(result);
                } else {
                    DataLoaded(data);
                }
            } catch (Exception e) {
                ErrorHelper.Instance.ProcessException(e);
            }

        }
        /// <summary>
        /// Set when a native reader is released for capture; cleared once CaptureImage has
        /// refreshed it.
        /// </summary>
        bool removeReader1;
        bool removeReader2;
        /// <summary>
        /// RefreshReader1 or RefreshReader2 releases the matching native reader, marks it and
        /// allows capture. CaptureImage refreshes the marked readers, then decodes the base64
        /// argument and sends it to the consumer as an EseekCardReaderResult. All other commands
        /// are ignored.
        /// </summary>
        void HandleEssekM280(ServerMessage message) {
            switch (message.Command) {
                case ServerEseekCommands.RefreshReader1:
                    GlobalLogger.Instance.Warning("CardReadersManager: Remove MagneticStripeReader");
                    Reader.MagneticStripeReader.RemoveReader();
                    System.Threading.Thread.Sleep(100);
                    removeReader1 = true;
                    eseekManager.SendMessageAllowCaptureImage(Reader.MagneticStripeReader);
                    break;
                case ServerEseekCommands.RefreshReader2:
                    GlobalLogger.Instance.Warning("CardReadersManager: Remove BarcodeScanner");
                    Reader.BarcodeScanner.RemoveReader();
                    System.Threading.Thread.Sleep(100);
                    removeReader2 = true;
                    eseekManager.SendMessageAllowCaptureImage(Reader.BarcodeScanner);
                    break;
                case ServerEseekCommands.CaptureImage: {
                    if (removeReader1) {
                        GlobalLogger.Instance.Warning("CardReadersManager: Refresh MagneticStripeReader");
                        Reader.MagneticStripeReader.RefreshNativeReader();
                        GlobalLogger.Instance.Warning("CardReadersManager: MagneticStripeReader is refreshed");
                        removeReader1 = false;
                    }
                    if (removeReader2) {
                        GlobalLogger.Instance.Warning("CardReadersManager: Refresh BarcodeScanner");
                        Reader.BarcodeScanner.RefreshNativeReader();
                        GlobalLogger.Instance.Warning("CardReadersManager: BarcodeScanner is refreshed");
                        removeReader2 = false;
                    }
                    // Convert.FromBase64String throws FormatException on bad input; OnDataLoaded
                    // catches it, so no result is delivered.
                    var data = Convert.FromBase64String(message.Argument);
                    DataLoaded(new EseekCardReaderResult(data));
                    break;
                }
                default:
                    break;
            }
        }
        #endregion

    }
}
