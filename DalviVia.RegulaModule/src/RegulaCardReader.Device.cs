using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DalviVia.PageReader;
using DalviVia.Readers.Core;
using DalviVia.WF.Logging;
using Microsoft.VisualBasic;

namespace DalviVia.RegulaModule
{
    /// <summary>
    /// The device half of the reader: making the reader object of the document reader's COM
    /// server, hooking its events, and letting it go.
    /// </summary>
    public partial class RegulaCardReader
    {
        /// <summary>
        /// The program id under which the COM server (the READERDEMO process) registers its reader
        /// object.
        /// </summary>
        private const string RegulaProgId = "READERDEMO.RegulaReader";

        /// <summary>
        /// Makes the reader object by its program id, hooks the processing and notification events
        /// and connects the device. When the object cannot be had or connected, the reader is
        /// disabled (and no longer chosen as the page reader). Otherwise it is enabled: with a
        /// device ready it is a real reader that reports its name as serial number; without one it
        /// still processes images appended to it (IOcrModule).
        /// </summary>
        private void Initialize(Action<object> fireLoaded)
        {
            OcrImages = new Dictionary<ImagesType, byte[]>();
            _currenScan = new ScanResult(ReaderType.Regula);
            try
            {
                m_RegulaReader = (READERDEMO.RegulaReader)Interaction.CreateObject(RegulaProgId);
                m_RegulaReader.OnProcessingStarted += rr_OnProcessingStarted;
                m_RegulaReader.OnProcessingFinished += rr_OnProcessingFinished;
                m_RegulaReader.OnNotificationOptical += rr_OnNotificationOptical;
                m_RegulaReader.Connect();
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Regula: the document reader cannot be started.");
                ReleaseReader();
                // A server that started but failed would keep holding the device.
                KillRegula();
                FailruleInitializeHandle();
                return;
            }

            IsRealReader = m_RegulaReader.IsDeviceReady;
            _scanProcessor = new ScanProcessor(ReaderType.Regula, fireLoaded);
            Enabled = true;
            GlobalLogger.Instance.Info(IsRealReader ? "Regula: the document reader is ready." : "Regula: no device; images only.");
        }

        /// <summary>
        /// Disables the reader, unhooks its events, disconnects the device and releases the reader
        /// object.
        /// </summary>
        public override void Dispose()
        {
            Enabled = false;
            ReleaseReader();
            _scanProcessor?.Dispose();
        }

        /// <summary>
        /// While true, the scan processor saves the next scan as an additional image only.
        /// </summary>
        public bool WaitAddImage
        {
            get { return _scanProcessor != null && _scanProcessor.waitAddImage; }
            set
            {
                if (_scanProcessor != null)
                {
                    _scanProcessor.waitAddImage = value;
                }
            }
        }

        /// <summary>
        /// The reader's name while its device is ready; none otherwise.
        /// </summary>
        public string[] GetAvailableReaders()
        {
            return IsAvailable ? new[] { ReaderName } : new string[0];
        }

        /// <summary>
        /// Lets the reader object go: events unhooked, device disconnected (failures only logged),
        /// and a COM object released.
        /// </summary>
        private void ReleaseReader()
        {
            var reader = m_RegulaReader;
            m_RegulaReader = null;
            if (reader == null)
            {
                return;
            }
            try
            {
                reader.OnProcessingStarted -= rr_OnProcessingStarted;
                reader.OnProcessingFinished -= rr_OnProcessingFinished;
                reader.OnNotificationOptical -= rr_OnNotificationOptical;
                reader.Disconnect();
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Regula: the document reader cannot be disconnected.");
            }
            finally
            {
                if (Marshal.IsComObject(reader))
                {
                    Marshal.ReleaseComObject(reader);
                }
            }
        }
    }
}
