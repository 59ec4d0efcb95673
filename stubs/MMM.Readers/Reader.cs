// Stands in for the page-reader SDK (namespace MMM.Readers.FullPage): its one static reader class.
// It holds every static member the callers use, the full-page reader's and the swipe module's
// (error handler, logging, swipe settings), so that the name Reader means one class only. The
// device behind it is the glass folder (Glass.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using MMM.Readers.Modules.Swipe;

namespace MMM.Readers.FullPage
{
    public static class Reader
    {
        private static readonly object Sync = new object();
        private static readonly string[] KnownPlugins = { "1DBarcodes", "PDF417" };

        private static readonly Dictionary<ErrorCode, string> Messages = new Dictionary<ErrorCode, string>
        {
            { ErrorCode.eNone, "No error" },
            { ErrorCode.eError, "General error" },
            { ErrorCode.eScannerNotFound, "No reader with that serial number is connected" },
            { ErrorCode.eAlreadyOpen, "The reader is already initialised" },
            { ErrorCode.ReaderNotConnected, "The reader is not connected" },
            { ErrorCode.eReaderIsBusy, "The reader is busy" },
            { ErrorCode.eEndOfFile, "End of file" }
        };

        private static string selectedSerial;
        private static GlassWatcher watcher;
        private static ReaderState state = ReaderState.eStopped;
        private static DataDelegate dataCallback;
        private static EventDelegate eventCallback;
        private static ErrorDelegate errorCallback;
        private static WarningDelegate warningCallback;
        private static ErrorDelegate errorHandler;

        /// <summary>The serial numbers listed in the glass's scanners.txt; none without a glass.</summary>
        public static ErrorCode GetConnectedScanners(ref string[] serials)
        {
            serials = Glass.Scanners();
            SdkLog.Write("GetConnectedScanners: " + string.Join(", ", serials));
            return ErrorCode.eNone;
        }

        public static ErrorCode SelectScanner(string serial)
        {
            if (!Glass.Scanners().Contains(serial))
            {
                SdkLog.Write("SelectScanner: " + serial + " is not connected");
                return ErrorCode.eScannerNotFound;
            }

            selectedSerial = serial;
            SdkLog.Write("SelectScanner: " + serial);
            return ErrorCode.eNone;
        }

        /// <summary>
        /// Starts reading the glass on the reader's own thread: each document put there raises
        /// eventCallback and dataCallback in the order Glass.ScanDocument describes. The last
        /// three arguments are kept for the callers' signature; the stand-in has no use for them.
        /// </summary>
        public static ErrorCode Initialise(DataDelegate dataCallback, EventDelegate eventCallback, ErrorDelegate errorCallback,
            object context, bool option1, bool option2)
        {
            lock (Sync)
            {
                if (watcher != null)
                {
                    return ErrorCode.eAlreadyOpen;
                }

                string[] serials = Glass.Scanners();
                if (serials.Length == 0 || selectedSerial != null && !serials.Contains(selectedSerial))
                {
                    return ErrorCode.eScannerNotFound;
                }

                Reader.dataCallback = dataCallback;
                Reader.eventCallback = eventCallback;
                Reader.errorCallback = errorCallback;
                state = ReaderState.eActive;
                watcher = new GlassWatcher(Glass.Folder, ScanDocument,
                    () => RaiseError(ErrorCode.eScannerNotFound, "The reader has been disconnected"), Glass.SwipeFolderName);
                watcher.Start();
                SdkLog.Write("Initialise: " + (selectedSerial ?? serials[0]));
                return ErrorCode.eNone;
            }
        }

        public static ErrorCode SetWarningCallback(WarningDelegate warningCallback)
        {
            Reader.warningCallback = warningCallback;
            return ErrorCode.eNone;
        }

        public static bool IsInitialised()
        {
            lock (Sync)
            {
                return watcher != null;
            }
        }

        public static ErrorCode Shutdown()
        {
            lock (Sync)
            {
                watcher?.Stop();
                watcher = null;
                state = ReaderState.eStopped;
                selectedSerial = null;
                SdkLog.Write("Shutdown");
                return ErrorCode.eNone;
            }
        }

        /// <summary>Forgets the document just read; the stand-in holds nothing more of it.</summary>
        public static void ClearData()
        {
            SdkLog.Write("ClearData");
        }

        /// <summary>A stopped reader leaves documents on the glass unread until it is active again.</summary>
        public static ErrorCode SetState(ReaderState newState, bool option)
        {
            state = newState;
            SdkLog.Write("SetState: " + newState);
            return ErrorCode.eNone;
        }

        public static ReaderState GetState()
        {
            return state;
        }

        public static ErrorCode Reset()
        {
            SdkLog.Write("Reset");
            return Glass.Folder == null ? ErrorCode.eScannerNotFound : ErrorCode.eNone;
        }

        /// <summary>Plug-ins are enabled by the reader's configuration: the glass's plugins.txt.</summary>
        public static ErrorCode IsPluginEnabled(string name, ref bool enabled)
        {
            if (!KnownPlugins.Contains(name))
            {
                return ErrorCode.eError;
            }

            if (Glass.Folder == null)
            {
                return ErrorCode.eScannerNotFound;
            }

            enabled = Glass.Plugins().Contains(name);
            return ErrorCode.eNone;
        }

        /// <summary>Barcodes are read only by an enabled plug-in: "PDF417" and "1DBarcodes".</summary>
        public static ErrorCode EnablePlugin(string name, bool enable)
        {
            if (!KnownPlugins.Contains(name))
            {
                return ErrorCode.eError;
            }

            if (Glass.Folder == null)
            {
                return ErrorCode.eScannerNotFound;
            }

            Glass.SetPlugin(name, enable);
            SdkLog.Write("EnablePlugin: " + name + " " + enable);
            return ErrorCode.eNone;
        }

        internal static bool IsPluginOn(string name)
        {
            return Glass.Plugins().Contains(name);
        }

        /// <summary>Writes the SDK's own log to path (the level and reserved value are not used).</summary>
        public static ErrorCode EnableLogging(bool enable, int level, int reserved, string path)
        {
            return SdkLog.Open(enable ? path : null);
        }

        public static ErrorCode InitialiseLogging(bool enable, int level, int reserved, string path)
        {
            return SdkLog.Open(enable ? path : null);
        }

        public static void ShutdownLogging()
        {
            SdkLog.Open(null);
        }

        public static ErrorCode GetErrorMessage(ErrorCode code, ref string text)
        {
            if (!Messages.TryGetValue(code, out string message))
            {
                return ErrorCode.eError;
            }

            text = message;
            return ErrorCode.eNone;
        }

        /// <summary>The reader's settings as kept in the glass's settings.txt (all zero when it has none).</summary>
        public static ErrorCode GetSettings(out ReaderSettings settings)
        {
            settings = default(ReaderSettings);
            if (Glass.Folder == null)
            {
                return ErrorCode.eScannerNotFound;
            }

            settings = SettingsFile.Read<ReaderSettings>(Glass.SettingsPath);
            return ErrorCode.eNone;
        }

        public static ErrorCode UpdateSettings(ReaderSettings settings)
        {
            if (Glass.Folder == null)
            {
                return ErrorCode.eScannerNotFound;
            }

            SettingsFile.Write(Glass.SettingsPath, settings);
            SdkLog.Write("UpdateSettings");
            return ErrorCode.eNone;
        }

        /// <summary>The swipe module's error handler (the context pointer is not used).</summary>
        public static void SetErrorHandler(ErrorDelegate handler, IntPtr context)
        {
            errorHandler = handler;
        }

        /// <summary>The swipe reader's settings from the glass's swipe.txt ("Connection.PortNumber=3").</summary>
        public static ErrorCode LoadSwipeSettings(ref SwipeSettings settings)
        {
            if (Glass.Folder == null || !System.IO.File.Exists(Glass.SwipeSettingsPath))
            {
                return ErrorCode.ReaderNotConnected;
            }

            settings = SettingsFile.Read<SwipeSettings>(Glass.SwipeSettingsPath);
            return ErrorCode.NoError;
        }

        internal static void RaiseError(ErrorCode code, string message)
        {
            SdkLog.Write("Error: " + code + " " + message);
            Call(() => (code == ErrorCode.ReaderNotConnected ? errorHandler : errorCallback)?.Invoke(code, message));
        }

        internal static void RaiseWarning(WarningCode code, string message)
        {
            SdkLog.Write("Warning: " + code + " " + message);
            Call(() => warningCallback?.Invoke(code, message));
        }

        /// <summary>Reads one document when the reader is active; false leaves it for later.</summary>
        private static bool ScanDocument(string folder)
        {
            if (state != ReaderState.eActive)
            {
                return false;
            }

            SdkLog.Write("Document: " + folder);
            Glass.ScanDocument(folder,
                code => Call(() => eventCallback?.Invoke(code)),
                (type, data) => Call(() => dataCallback?.Invoke(type, data)));
            return true;
        }

        /// <summary>A callback that throws is logged; the reader goes on, as a device would.</summary>
        private static void Call(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                SdkLog.Write("Callback failed: " + e);
            }
        }
    }
}
