/*
 * Wraps the SDK page reader for one serial number, or "Auto". Init runs the setup steps in order:
 * list check, selection, SDK initialise with callbacks, then plugins. It stops at the first
 * failing step and leaves Enabled false. SDK events arrive in EventCallback, which collects scan
 * data, hands it to OnScan and, for two-sided documents, holds the SDK thread until the client
 * releases the document. The manual-reset event is shared by release, disposal and power-resume
 * code. Dispose unsubscribes from system events and shuts the SDK down only if Init fully
 * succeeded.
 */
using System;
using System.Threading;
using MMM.Readers;
using MMM.Readers.FullPage;
using DalviVia.Readers.Core;
using DalviVia.Readers.Gemalto.Utils;
using DalviVia.Readers.GemaltoPageReader.Led;
using DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk.Data;
using DalviVia.WF.Logging;
using Microsoft.Win32;
using SdkReader = MMM.Readers.FullPage.Reader;

namespace DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk
{
    internal class Reader : IDisposable
    {
        private const String logPrefix = "Reader";
        #region Private Members
        /// <summary>
        /// Reset when a document appears; set by ReleaseDocument, by Dispose, and by a failed power
        /// resume. It is waited on at end of document for two-sided scans.
        /// </summary>
        private ManualResetEvent _quitEvent;
        private LedManager _ledManager;
        /// <summary>
        /// Collects scan data through the SDK data callback; its Scan object is refreshed per
        /// document and passed to OnScan.
        /// </summary>
        private DataEventHandler _readerData;
        #endregion Private Members

        #region Iternal Members
        /// <summary>
        /// The value "Auto" skips scanner selection and accepts whichever reader is listed; any
        /// other value must match a listed reader exactly.
        /// </summary>
        internal readonly string SerialNumber;
        /// <summary>
        /// Set true only at the very end of Init; Dispose uses it to decide whether to unsubscribe
        /// and shut the SDK down.
        /// </summary>
        internal Boolean Enabled { get; private set; }
        internal Action OnScanStarted;
        internal Action<ScanRawResult> OnScan;
        /// <summary>
        /// Must be assigned before Init, because Init hands its current value to ErrorHandler, and
        /// a later assignment does not reach that handler.
        /// </summary>
        internal Action<String> OnError;
        private ErrorHandler _errorHandler;
        #endregion
        #region Iternal Methods
        #region Public Methods
        internal Reader(ReaderType type, string serialNumber)
        {
            _readerData = new DataEventHandler();
            _readerData.Scan.Reader = type;
            SerialNumber = serialNumber;
            _quitEvent = new ManualResetEvent(false);
        }

        internal Boolean Init()
        {
            // Created first because the steps after it report failures through it.
            _errorHandler = new ErrorHandler(OnError);
            InitReaderLog();
            if (!CheckSelectedReader())
            {
                return false;
            }
            GlobalLogger.Instance?.Info("Reader: Init: Check Selected Reader: OK");
            if (!SelectReader())
            {
                return false;
            }
            GlobalLogger.Instance?.Info("Reader: Init: Select Reader: OK");
            if (!InitReader())
            {
                return false;
            }
            GlobalLogger.Instance?.Info("Reader: Init: Initialise Reader: OK");
            // Only the PDF417 plugin result decides this step.
            if (!ReaderHelper.LoadPlugins())
            {
                return false;
            }
            GlobalLogger.Instance?.Info("Reader: Init: Load Plugins: OK");
            _ledManager = new LedManager();
            // System event handlers are attached only after every SDK step succeeded, matching the
            // Enabled check in Dispose.
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
            Enabled = true;
            return true;
        }

        private void InitReaderLog()
        {
            if (!ReaderHelper.ActivateLog(out string err))
            {
                // The "Failed DebugLog:" prefix is what IpcClientController checks to keep the
                // process running.
                OnError?.Invoke("Failed DebugLog:" + err);
            }
        }
        private bool CheckSelectedReader()
        {
             //We need GetAvailablePageReaders call every startup else connection may heve issue(MMMWIZ 2.5.2 bug)
            var list = ReaderUtils.GetAvailablePageReaders( out int err);
            // The SDK returns its status as an int, which is cast to ErrorCode here.
            ErrorCode errorCode = (ErrorCode)err;
            if (errorCode != ErrorCode.eNone)
            {
                // A listing failure is critical and reaches OnError, while an empty list below
                // only logs a warning; both make Init return false.
                _errorHandler.CriticalError(errorCode, "Failed to so get the list of available Gemalto readers");
                return false;
            }
            if (list.Length == 0)
            {
                GlobalLogger.Instance?.Warning("Reader: no available Gemalto readers!");
                return false;
            }
            var sList = "List of available readers: " + string.Join(", ", list);
            if (SerialNumber == "Auto")
            {
                GlobalLogger.Instance?.Info("Reader: Connect to: " + SerialNumber + ". " +  sList);
                return true;
            }
            var exist = Array.Exists(list, s => s == SerialNumber);
            if (exist)
            {
                GlobalLogger.Instance?.Info($"Reader: Page Reader {SerialNumber} is available. " + sList);
            }
            else
            {
                GlobalLogger.Instance?.Warning($"Reader: Page Reader {SerialNumber} isn't available. " + sList);
            }
            return exist;
        }

        private bool SelectReader()
        {
            // With "Auto" no scanner is selected explicitly.
            if (SerialNumber == "Auto")
            {
                return true;
            }
            var error = SdkReader.SelectScanner(SerialNumber);
            if (error == ErrorCode.eNone)
            {
                return true;
            }
            _errorHandler.CriticalError(error, "Failed to select the reader");
            return false;
        }

        private bool InitReader()
        {
            // Registers the data, event and SDK error callbacks in one call. If this step fails,
            // Init stops.
            var error = SdkReader.Initialise(
                _readerData.DataCallback,
                EventCallback,
                _errorHandler.SdkErrorHandler,
                null,
                true,
                true);
            if (error != ErrorCode.eNone)
            {
                _errorHandler.CriticalError(error, "Failed to initialise the reader");
                return false;
            }
            error = SdkReader.SetWarningCallback(_errorHandler.SdkWarningHandle);
            // A warning-callback failure is only logged, and initialisation still counts as
            // successful.
            if (error != ErrorCode.eNone) ErrorHandler.NonCriticalError(error, "Failed to Initialise Warningns");
            return true;
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            try
            {
                if (Enabled)
                {
                    SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
                    SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
                }

                // Set before disposal so a thread waiting at end of document is released. The
                // field is then cleared, so later callbacks using ?. skip it.
                _quitEvent?.Set();
                _quitEvent?.Dispose();
                _quitEvent = null;
                // Returns from the method when Init never completed or Dispose already ran, so
                // Disconnect runs at most once per successful Init; an exception in this block
                // still falls through to Disconnect.
                if (!Enabled) return;
                Enabled = false;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex);
            }
            Disconnect();
        }

        private void Disconnect()
        {
            var _IsInitialiased = SdkReader.IsInitialised();
            GlobalLogger.Instance?.Info($"{logPrefix}: Disconnect: Is_Initialised: {_IsInitialiased}");
            if (!_IsInitialiased)
            {
                return;
            }
            // The LED is returned to default before the SDK shuts down.
            _ledManager?.Dispose();
            var error = SdkReader.Shutdown();
            if (error == ErrorCode.eNone)
            {
                GlobalLogger.Instance?.Info("Reader: Disconnect: Shutdown: OK");
                return;
            }
            ErrorHandler.NonCriticalError(error, "Failed to Shutdown Reader");
        }
        #endregion
        /// <summary>
        /// Main event calback
        /// callbackCode enables the events we need to read what we want
        /// </summary>
        /// <param name="code"></param>
        private void EventCallback(EventCode code)
        {
            switch (code)
            {
                case EventCode.eDOC_ON_WINDOW:
                    // A new document restarts the cycle: the client is told, the LED is reset,
                    // previous scan data is cleared and the release event is re-armed.
                    OnScanStarted?.Invoke();
                    _ledManager?.Reset();
                    _readerData.Scan.Refresh(); // Only clear at start of document as we need the previous doc data to be still available when processing RFID data and the results screen has appeared
                    _quitEvent?.Reset();
                    GlobalLogger.Instance.Info("Reader: EventCallback: Doc On Window");
                    break;
                case EventCode.eEND_OF_DOC:
                    try
                    {
                        var sr = _readerData.Scan;
                        // Images are prepared and timings saved before the scan is handed over, so
                        // OnScan receives finished data.
                        sr.PrepareImages();
                        var is2Sides = sr.TwoSides;
                        _readerData.SaveTmings();
                        OnScan?.Invoke(sr);
                        if (is2Sides)
                        {
                            GlobalLogger.Instance.Info("Reader: EventCallback: On End Of Doc: Wait For Relise");
                            //Wait for release to Reader process to finish commmunication with the reader
                            //Release can happen in two cases: release on result has been pressed or close process
                            //When on end of doc is ivoked here we are already in the reader thread.
                            if (_quitEvent != null && !_quitEvent.WaitOne(30000))
                            {
                                GlobalLogger.Instance.Info("Reader: EventCallback: On End Of Doc: Relise By Force");
                            }
                        }
                        // SDK data is cleared only after the client was notified and any release
                        // wait ended.
                        SdkReader.ClearData();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and not rethrown, so they do not propagate out of
                        // the SDK callback.
                        GlobalLogger.Instance.Exception(ex, "Reader: EventCallback: Error in On_End_Of_Doc");
                    }
                    break;
                case EventCode.eDOC_AVAILABLE_FACE: //face is still on scanner // dont clear doc data as face still is availabel to select
                    // Only flags the RFID chip; scan data is kept for the following
                    // end-of-document event.
                    _readerData.Scan.RfidDetected = true;
                    break;
            }
        }

        internal void ReleaseDocument()
        {
            // Wired to the receiver's release command; ends the end-of-document wait early.
            _quitEvent?.Set();
        }

        internal void Signal(Boolean? isValid)
        {
            _ledManager?.SignalValidationResult(isValid);
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            GlobalLogger.Instance?.Info($"SessionEvent: {e.Reason}");
        }

        #region Power Events

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // On suspend the reader is put into the stopped state; on resume reconnection is
            // attempted.
            if (e.Mode == PowerModes.Suspend)
            {
                SdkReader.SetState(ReaderState.eStopped, false);
                GlobalLogger.Instance?.Info("OnPower: Suspended");
            }
            else if (e.Mode == PowerModes.Resume)
            {
                GlobalLogger.Instance?.Info("OnPower: Resume");
                OnResumeHandler();
            }
        }

        private void OnResumeHandler()
        {
            var lgMyPfx = "OnResume";
            SdkReader.Reset();
            var state = SdkReader.GetState();
            GlobalLogger.Instance?.Info($"{lgMyPfx}: ReaderState1: {state}");
            // A reader already active after Reset needs no further work.
            if (state == ReaderState.eActive) return;
            var numberOfAttemptToConnect = 6;
            // Up to 6 listing attempts; each attempt that finds no readers sleeps 10000 ms, so
            // this can take about a minute.
            if (CheckForScanner(numberOfAttemptToConnect))
            {
                SdkReader.Reset();
                SdkReader.SetState(ReaderState.eActive, false);
                state = SdkReader.GetState();
                GlobalLogger.Instance?.Info($"{lgMyPfx}: ReaderState2: {state}");
                if (state != ReaderState.eActive)
                {
                    // If the reader still is not active, the release event is set so that no
                    // end-of-document wait stays blocked.
                    _quitEvent?.Set();
                }
            }
            else
            {
                GlobalLogger.Instance?.Warning(
                    $"{lgMyPfx}: Cannot connect to the reader after {numberOfAttemptToConnect} attempts");
                // The message box appears only when a specific serial number was configured.
                if (SerialNumber != "Auto")
                {
                    System.Windows.MessageBox.Show(
                        $"Cannot connect to the reader after {numberOfAttemptToConnect} attempts. Please make sure that the reader is properly connected and restart VeriScan",
                        "Warning!",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning);
                }
            }
        }
        private bool CheckForScanner(int numberOfAttemptToConnect)
        {  
            var lgMyPfx = "OnResumeCheckForScanner";
            var isReaderAvailable = false;
            for (int i = 0; i < numberOfAttemptToConnect; i++)
            {
                try
                {
                    //We need GetAvailablePageReaders call every startup else connection may have issue
                    var list = ReaderUtils.GetAvailablePageReaders( out _);
                    if (list.Length == 0)
                    {
                        GlobalLogger.Instance?.Warning($"{lgMyPfx}: Attempt #{i + 1} to establish connecttion to the reader {SerialNumber} failed. No available readers");
                        Thread.Sleep(10000);
                        continue;
                    }

                    string availableReaders = string.Join(", ", list);
                    if (SerialNumber == "Auto")
                    {
                        GlobalLogger.Instance?.Info($"{lgMyPfx}: AUTO. Available readers: {availableReaders}. Attempt: {i + 1}");
                        isReaderAvailable = true;
                        break;
                    }
                    if (Array.Exists(list, s => s == SerialNumber))
                    {
                        GlobalLogger.Instance?.Info($"{lgMyPfx}: Reader {SerialNumber} is detected. Available Readers: {availableReaders}. Attempt: {i + 1}");
                        isReaderAvailable = true;
                        break;
                    }
                    // A listed set without the wanted serial number, or an exception, retries at
                    // once without sleeping.
                    GlobalLogger.Instance?.Warning($"{lgMyPfx}: Failed attempt #{i + 1} to establish connecttion to the reader {SerialNumber}. Available Readers: {availableReaders}");
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance?.Exception(ex, $"Attempt #{i + 1} failed");
                }
            }
            return isReaderAvailable;
        }
        #endregion
        
        #endregion
    }
}
