// Stands in for the document reader's COM server: its reader object, made by the program id
// "READERDEMO.RegulaReader". It scans the documents put on the glass (Glass.cs) while connected to
// a device, and processes images appended to it by recognising the known document they show.
// Each processing raises, on the thread that runs it: the document-ready and scanning
// notifications (a scan only), OnProcessingStarted, the processing notification,
// OnProcessingFinished; its results are then read until ClearResults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace READERDEMO
{
    [ProgId("READERDEMO.RegulaReader")]
    [ClassInterface(ClassInterfaceType.None)]
    public class RegulaReaderClass : RegulaReader
    {
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private const int PollMilliseconds = 200;

        private readonly object _sync = new object();
        private readonly Dictionary<int, byte[]> _appended = new Dictionary<int, byte[]>();
        private readonly HashSet<string> _onGlass = new HashSet<string>(StringComparer.Ordinal);
        private Document _results;
        private Thread _watcher;
        private volatile bool _connected;

        public event ILorbevelReaderEvents_OnNotificationOpticalEventHandler OnNotificationOptical;
        public event ILorbevelReaderEvents_OnProcessingFinishedEventHandler OnProcessingFinished;
        public event ILorbevelReaderEvents_OnProcessingStartedEventHandler OnProcessingStarted;

        // The chip, result, image, video and portrait events: this reader never raises them, so
        // a handler is accepted and never called.
        event ILorbevelReaderEvents_OnNotificationRFIDEventHandler ILorbevelReaderEvents_Event.OnNotificationRFID { add { } remove { } }
        event ILorbevelReaderEvents_OnResultReadyEventHandler ILorbevelReaderEvents_Event.OnResultReady { add { } remove { } }
        event ILorbevelReaderEvents_OnPassiveAuthenticationEventHandler ILorbevelReaderEvents_Event.OnPassiveAuthentication { add { } remove { } }
        event ILorbevelReaderEvents_OnTerminalAuthenticationEventHandler ILorbevelReaderEvents_Event.OnTerminalAuthentication { add { } remove { } }
        event ILorbevelReaderEvents_OnRFIDRequestEventHandler ILorbevelReaderEvents_Event.OnRFIDRequest { add { } remove { } }
        event ILorbevelReaderEvents_OnResultReadyXMLEventHandler ILorbevelReaderEvents_Event.OnResultReadyXML { add { } remove { } }
        event ILorbevelReaderEvents_OnImageReadyEventHandler ILorbevelReaderEvents_Event.OnImageReady { add { } remove { } }
        event ILorbevelReaderEvents_OnVideoDetectionFrameEventHandler ILorbevelReaderEvents_Event.OnVideoDetectionFrame { add { } remove { } }
        event ILorbevelReaderEvents_OnExtPortraitRequestEventHandler ILorbevelReaderEvents_Event.OnExtPortraitRequest { add { } remove { } }

        public bool IsDeviceReady
        {
            get { return _connected && Glass.DeviceConnected; }
        }

        /// <summary>
        /// Connects the device and starts watching the glass. Without a device the error
        /// notification "no document readers found" is raised and the reader only processes
        /// appended images.
        /// </summary>
        public void Connect()
        {
            if (!Glass.DeviceConnected)
            {
                Notify(eRPRM_NotificationCodes.RPRM_Notification_Error, (int)eRPRM_ErrorCodes.RPRM_Error_NoDocumentReadersFound);
                return;
            }
            Notify(eRPRM_NotificationCodes.RPRM_Notification_ConnectingDevice, 0);
            lock (_sync)
            {
                if (_connected)
                {
                    return;
                }
                _connected = true;
                // Documents already lying on the glass are scanned once it is watched.
                _onGlass.Clear();
                _watcher = new Thread(Watch) { IsBackground = true, Name = "Regula reader glass" };
                _watcher.Start();
            }
        }

        public void Disconnect()
        {
            Thread watcher;
            lock (_sync)
            {
                _connected = false;
                watcher = _watcher;
                _watcher = null;
            }
            if (watcher != null && watcher != Thread.CurrentThread)
            {
                watcher.Join();
            }
        }

        public int IsReaderResultTypeAvailable(int AType)
        {
            lock (_sync)
            {
                return _results == null ? 0 : _results.Count(AType);
            }
        }

        public object CheckReaderResultXML(int AType, int AIdx, int AOutput = 0)
        {
            lock (_sync)
            {
                List<string> results;
                if (_results == null || !_results.Results.TryGetValue(AType, out results) || AIdx < 0 || AIdx >= results.Count)
                {
                    throw new COMException("No result " + AIdx + " of type " + AType + ".", E_INVALIDARG);
                }
                return results[AIdx];
            }
        }

        public object GetMRZLines()
        {
            lock (_sync)
            {
                return _results == null || string.IsNullOrEmpty(_results.Mrz) ? (object)DBNull.Value : _results.Mrz;
            }
        }

        public int GetBarcodeModuleCount()
        {
            lock (_sync)
            {
                return _results == null ? 0 : _results.Barcodes.Count;
            }
        }

        public object GetBarcodeModuleDataByIdx(int AIdx)
        {
            lock (_sync)
            {
                if (_results == null || AIdx < 0 || AIdx >= _results.Barcodes.Count)
                {
                    throw new COMException("No barcode " + AIdx + ".", E_INVALIDARG);
                }
                return _results.Barcodes[AIdx];
            }
        }

        /// <summary>
        /// The page image under the light, or null (an empty variant) when there is none.
        /// </summary>
        public object GetReaderFileImageByLightIndex(int ALight)
        {
            lock (_sync)
            {
                byte[] image;
                return _results != null && _results.Lights.TryGetValue(ALight, out image) ? image : null;
            }
        }

        public object GetReaderGraphicsBitmapByFieldType(int AType)
        {
            lock (_sync)
            {
                byte[] image;
                return _results != null && _results.GraphicFields.TryGetValue(AType, out image) ? image : null;
            }
        }

        /// <summary>
        /// Keeps the image (its bytes) under its light for the next DoProcessImages; a later image
        /// under the same light replaces it.
        /// </summary>
        public int AppendImage(object AImage, object AFormat, int ALightType, int APageIndex)
        {
            var image = AImage as byte[];
            if (image == null || image.Length == 0 || !(AFormat is string))
            {
                return (int)eRPRM_ErrorCodes.RPRM_Error_InvalidParameter;
            }
            lock (_sync)
            {
                _appended[ALightType] = image;
            }
            return (int)eRPRM_ErrorCodes.RPRM_Error_NoError;
        }

        /// <summary>
        /// Processes the appended images, or the document folder AFolder when it names one: the
        /// appended images are recognised as the known document holding one of them, and give its
        /// results with themselves as the page images; images of no known document give none.
        /// </summary>
        public int DoProcessImages(object AFolder)
        {
            var folder = AFolder as string;
            Document document;
            if (!string.IsNullOrEmpty(folder))
            {
                if (!Directory.Exists(folder))
                {
                    return (int)eRPRM_ErrorCodes.RPRM_Error_InvalidParameter;
                }
                document = Document.Read(folder);
            }
            else
            {
                Dictionary<int, byte[]> appended;
                lock (_sync)
                {
                    appended = new Dictionary<int, byte[]>(_appended);
                }
                if (appended.Count == 0)
                {
                    return (int)eRPRM_ErrorCodes.RPRM_Error_IncompleteImagesList;
                }
                document = Glass.Recognise(appended.Values) ?? new Document();
                document.Lights.Clear();
                foreach (var image in appended)
                {
                    document.Lights[image.Key] = image.Value;
                }
            }
            Process(document);
            return (int)eRPRM_ErrorCodes.RPRM_Error_NoError;
        }

        public void ClearResults()
        {
            lock (_sync)
            {
                _results = null;
                _appended.Clear();
            }
        }

        /// <summary>
        /// Makes the document's results the current ones between the start and finish events.
        /// </summary>
        private void Process(Document document)
        {
            OnProcessingStarted?.Invoke();
            lock (_sync)
            {
                _results = document;
            }
            Notify(eRPRM_NotificationCodes.RPRM_Notification_Processing, 0);
            OnProcessingFinished?.Invoke();
        }

        private void Notify(eRPRM_NotificationCodes code, int value)
        {
            OnNotificationOptical?.Invoke((int)code, value);
        }

        /// <summary>
        /// While connected, scans each document that comes to lie on the glass, once until it is
        /// taken off. A handler's failure is written to the error output and does not stop the
        /// device.
        /// </summary>
        private void Watch()
        {
            while (_connected)
            {
                try
                {
                    string[] lying = Glass.DeviceConnected ? Glass.DocumentsOnGlass() : new string[0];
                    _onGlass.IntersectWith(lying);
                    foreach (string folder in lying.Where(f => !_onGlass.Contains(f)))
                    {
                        _onGlass.Add(folder);
                        Notify(eRPRM_NotificationCodes.RPRM_Notification_DocumentReady, 1);
                        Notify(eRPRM_NotificationCodes.RPRM_Notification_Scanning, 0);
                        Process(Document.Read(folder));
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("RegulaReader stand-in: " + e);
                }
                Thread.Sleep(PollMilliseconds);
            }
        }
    }
}
