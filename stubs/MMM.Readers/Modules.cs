// Stands in for the page-reader SDK (namespaces MMM.Readers.Modules, .Camera, .RF, .Swipe): the
// status LED and sound, the camera's ambient-light removal, the chip's result codes and the swipe
// (codeline and magnetic-stripe) module.
using System;

namespace MMM.Readers.Modules
{
    public struct LedSettings
    {
        /// <summary>How long the document-status LED keeps a result before it goes back.</summary>
        public int puDocumentStatusLedTimeout;
    }

    public struct SoundSettings
    {
    }

    public static class Signals
    {
        /// <summary>
        /// Lights the status LED in the given state (the caller's own enum; its number is what
        /// counts). The device shows it in the glass's file led.txt: "state=&lt;number&gt; &lt;name&gt;" and
        /// "timeout=&lt;n&gt;".
        /// </summary>
        public static ErrorCode SignalEvent(SoundSettings sound, LedSettings led, Enum state)
        {
            return Glass.WriteLed(Convert.ToInt32(state), state.ToString(), led.puDocumentStatusLedTimeout);
        }
    }
}

namespace MMM.Readers.Modules.Camera
{
    public enum AmbientRemovalMethod
    {
        eAR_Default = 0
    }
}

namespace MMM.Readers.Modules.RF
{
    /// <summary>Result of a chip check (data-group hash, signature, certificate path, biometrics loaded).</summary>
    public enum ValidationCode
    {
        NotChecked = 0,
        Valid = 1,
        Invalid = 2
    }

    /// <summary>Result of a chip authentication.</summary>
    public enum TriState
    {
        Unknown = 0,
        True = 1,
        False = 2
    }
}

namespace MMM.Readers.Modules.Swipe
{
    /// <summary>Kind of item read by a swipe: a machine-readable zone or a magnetic stripe.</summary>
    public enum SwipeItem
    {
        Codeline = 1,
        MagneticStripe = 2
    }

    public struct SwipeConnection
    {
        /// <summary>The serial port number (COM&lt;n&gt;).</summary>
        public int PortNumber;
    }

    public struct SwipeSettings
    {
        public SwipeConnection Connection;
    }

    /// <summary>The three tracks of a magnetic stripe.</summary>
    public class MsrData
    {
        public string Track1;
        public string Track2;
        public string Track3;
    }

    /// <summary>
    /// The swipe module: items put into the glass's "swipe" folder are handed over on the
    /// module's own thread; the error handler set with Reader.SetErrorHandler hears
    /// ReaderNotConnected when the glass disappears.
    /// </summary>
    public static class Swipe
    {
        public delegate void DataDelegate(SwipeItem item, object data);

        private static readonly object Sync = new object();
        private static GlassWatcher watcher;

        public static ErrorCode Initialise(SwipeSettings settings, DataDelegate dataCallback, EventDelegate eventCallback)
        {
            lock (Sync)
            {
                if (watcher != null)
                {
                    return ErrorCode.eAlreadyOpen;
                }

                string folder = Glass.SwipeFolder;
                if (folder == null)
                {
                    return ErrorCode.ReaderNotConnected;
                }

                System.IO.Directory.CreateDirectory(folder);
                watcher = new GlassWatcher(folder, item => Glass.Swipe(item, dataCallback),
                    () => FullPage.Reader.RaiseError(ErrorCode.ReaderNotConnected, "The swipe reader is not connected"), null);
                watcher.Start();
                return ErrorCode.NoError;
            }
        }

        public static ErrorCode Shutdown()
        {
            lock (Sync)
            {
                watcher?.Stop();
                watcher = null;
                return ErrorCode.NoError;
            }
        }
    }
}
