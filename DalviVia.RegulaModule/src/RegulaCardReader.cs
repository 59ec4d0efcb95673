/*
 * Connects a Regula document reader to the app's card-reader, page-reader and OCR interfaces, and
 * collects each reading into a ScanResult. The reader's processing-started event resets the scan
 * processor and starts a new ScanResult. The processing-finished event reads barcode, MRZ/OCR,
 * page images and field graphics in a fixed order into that result, hands it to the scan processor
 * and clears the reader. In OCR mode, LoadImages fills OcrImages, and TryOcrOnFrontImages or
 * TryOcrOnBackImages feed those images back to the reader and start processing with OcrModeFor3M
 * set. That flag makes both event handlers skip their resets and the hand-off, so the results add
 * up until HandleResult merges the loaded images and dispatches the scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Data;
using System.Xml;
using System.Diagnostics;

using READERDEMO;
using SELVARIA.Shared;
using DalviVia.Configuration.WizzForms;
using DalviVia.PageReader;
using AssemblySettings = DalviVia.PageReader.AssemblySettings;
using Shared;
using DalviVia.Readers.Core;
using DalviVia.ImageProcessing;
using DalviVia.UI.Notifications;
using DalviVia.Utils;
using System.Windows.Input;
using System.Windows.Forms;

namespace DalviVia.RegulaModule
{
    public partial class RegulaCardReader : CardReader, IPageReader, IOcrModule
    {
        /// <summary>
        /// Returned as ID. It starts empty and nothing in this class assigns it.
        /// </summary>
        private string portName = string.Empty;
        private string _serialNumber;
        /// <summary>
        /// FailruleInitializeHandle compares this name with the configured page reader, and
        /// SerialNumber returns it when a real reader is present.
        /// </summary>
        public static readonly string ReaderName = "IDS 7017/7027 Document Reader";

        /// <summary>
        /// Shared page-reader settings. The NormalImage, IrImage and UvImage flags choose which
        /// page images GetScanImages fetches, and NamePageReader is cleared when initialization
        /// fails.
        /// </summary>
        private AssemblySettings _pageCfg = AssemblySettings.Default;

        /// <summary>
        /// GetReadyDataFromScanner walks this list in order, so the barcode is read first and the
        /// field graphics last.
        /// </summary>
        private readonly List<eRPRM_ResultType> RegulaScannerDataResult = new List<eRPRM_ResultType>()
        {
            eRPRM_ResultType.RPRM_ResultType_Barcode_Result,
            eRPRM_ResultType.RPRM_ResultType_MrzOcr_Result,
            eRPRM_ResultType.RPRM_ResultType_Reader_File_Images,
            eRPRM_ResultType.RPRM_ResultType_Reader_Graphics_File_Images,
        };

        /// <summary>
        /// IsAvailable needs this handle to be non-null and the device to report ready.
        /// </summary>
        private READERDEMO.RegulaReader m_RegulaReader;
        /// <summary>
        /// True while processing images loaded through LoadImages. The TryOcr methods set it, and
        /// the finally block of rr_OnProcessingFinished clears it.
        /// </summary>
        private bool OcrModeFor3M;
        private ScanProcessor _scanProcessor;
        /// <summary>
        /// Accumulates one scan's results. rr_OnProcessingStarted replaces it outside OCR mode, and
        /// HandleResult replaces it after dispatching.
        /// </summary>
        private ScanResult _currenScan;
        /// <summary>
        /// Keeps the code-18 message box to one showing per processing run. rr_OnProcessingFinished
        /// resets it.
        /// </summary>
        internal bool IsWarningWasShowed;
        /// <summary>
        /// Static, so it is shared by every instance. While it is false, SerialNumber returns an
        /// empty string.
        /// </summary>
        public static bool IsRealReader = false;

        /// <summary>
        /// Images keyed by type that the OCR path works on. Front and back sides use separate keys,
        /// such as Normal and NormalBack.
        /// </summary>
        private Dictionary<ImagesType, byte[]> OcrImages;

        public RegulaCardReader(Action<object> fireLoaded)
        {
            // The callback is passed straight to Initialize.
            Initialize(fireLoaded);
        }

        public override string ID
        {
            get { return portName; }
        }

        public override bool IsAvailable
        {
            get
            {
                return m_RegulaReader != null && m_RegulaReader.IsDeviceReady;
            }
        }

        public override bool Enabled
        {
            get;
            set;
        }

        public override string SerialNumber
        {
            // The getter ignores _serialNumber. It returns ReaderName only when IsRealReader is
            // set, and an empty string otherwise.
            get
            {
                if (!IsRealReader)
                    return String.Empty;
                return ReaderName;
            }
            set
            {
                _serialNumber = value;
            }
        }

        #region imanaged

        /// <summary>
        /// Disables the reader. The configured page reader name is blanked only if it names this
        /// reader, so a different configured reader is kept.
        /// </summary>
        private void FailruleInitializeHandle()
        {
            Enabled = false;
            if (_pageCfg.NamePageReader == ReaderName)
            {
                _pageCfg.NamePageReader = String.Empty;
            }
        }

        /// <summary>
        /// Returns false when no process with that name is running. If several are running, only
        /// the first one found is killed.
        /// </summary>
        private bool KillRegula()
        {
            var procs = Process.GetProcessesByName("READERDEMO");
            if (procs.Length == 0)
            { 
                return false; 
            }
            procs[0].Kill();
            return true;
        }

        public void SetManualImageScan()
        {
           _scanProcessor.SetManualImageScan();
        }

        public void ChangeLed(bool? isValid)
        {

        }

        public void ShowAddImageWindow()
        {
            // This reader does not support adding images through a window.
            throw new NotSupportedException("");
        }

        #endregion imanaged

        #region Regula event apis

        /// <summary>
        /// In OCR mode the TryOcr methods have already refreshed the processor. Keeping _currenScan
        /// unchanged lets front and back passes write into the same ScanResult.
        /// </summary>
        private void rr_OnProcessingStarted()
        {
            if (!OcrModeFor3M)
            {
                _scanProcessor.Refresh();
                _currenScan = new ScanResult(ReaderType.Regula);
            }
        }

        private void rr_OnProcessingFinished()
        {
            try
            {
                if (m_RegulaReader == null)
                {
                    Console.WriteLine("BABAX! Regula reader is null");
                    return;
                }

                // When ScanImagesKeeper holds images, this blocks the event thread for two seconds
                // before the results are read.
                if (!ScanImagesKeeper.Instance.IsEmpty())
                {
                    System.Threading.Thread.Sleep(2000);
                }

                // The flag is reset before the results are read, so the next run can show the
                // warning again.
                IsWarningWasShowed = false;
                GetReadyDataFromScanner();
                if (!OcrModeFor3M)
                {
                    // Outside OCR mode the scan is dispatched and the reader cleared here. In OCR
                    // mode both steps wait for HandleResult.
                    _scanProcessor.HandleResult(_currenScan);
                    m_RegulaReader?.ClearResults();
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                ErrorHelper.Instance.ProcessException(ex);
            }
            catch (Exception ex)
            {
                ErrorHelper.Instance.ProcessException(ex);
            }
            finally
            {
                // Clearing the flag even after a failure keeps a failed OCR run from making the
                // next hardware scan skip its reset and hand-off.
                OcrModeFor3M = false;
            }
        }

        /// <summary>
        /// Routes reader notifications by code. Codes not listed, and several listed ones, do
        /// nothing.
        /// </summary>
        private void rr_OnNotificationOptical(int ACode, int AValue)
        {
            switch (ACode)
            {
                case 18:
                    {
                        if (!IsWarningWasShowed)
                        {
                            // The box is shown at most once until rr_OnProcessingFinished resets
                            // IsWarningWasShowed.
                            MessageBox.Show("Please, contact us in order to continue using OCR Module.", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        IsWarningWasShowed = true;
                        break;
                    }
                case 0:
                    {
                        // AValue is printed in hex, so 255 appears as FF.
                        Console.WriteLine("Error= " + AValue.ToString("X"));
                        break;
                    }
                case 16:
                    {
                        Console.WriteLine("RPRM_Notification_Processing");
                        break;
                    }
                case 4:
                    {
                        Console.WriteLine("RPRM_Notification_Scanning");
                        break;
                    }
                case 1:
                    {
                        break;
                    }
                case 17:
                    {
                        break;
                    }
                case 19:
                    {
                        Console.WriteLine("Operation_Progress");
                        break;
                    }
                case 2:
                    {
                        // Only AValue 1 raises the captured notification. Other values for this
                        // code are ignored.
                        if (AValue == 1)
                        {
                            NotificationManager.Instance.NotifyInfo("The document has been captured.", "WizzForms");
                        }
                        break;
                    }
                case 3:
                    {
                        break;
                    }
            }
        }

        #endregion Regula event apis

        #region private methods

        /// <summary>
        /// For each result type, a count of zero skips it. Any other count dispatches to that
        /// type's handler, and HandleMrzAndOcr receives the count as its number of XML results.
        /// </summary>
        private void GetReadyDataFromScanner()
        {
            int nTotal;
            foreach (eRPRM_ResultType item in RegulaScannerDataResult) //have to follow same sequence
            {
                nTotal = m_RegulaReader.IsReaderResultTypeAvailable((int)item);
                if (nTotal == 0)
                    continue;
                switch (item)
                {
                    case eRPRM_ResultType.RPRM_ResultType_Barcode_Result:
                        {
                            HandleBarCode();
                        }
                        break;
                    case eRPRM_ResultType.RPRM_ResultType_MrzOcr_Result:
                        {
                            HandleMrzAndOcr(nTotal);
                        }
                        break;
                    case eRPRM_ResultType.RPRM_ResultType_Reader_File_Images:
                        {
                            // In OCR mode the page images read back from the reader are not
                            // stored. HandleResult later copies the originals from OcrImages.
                            if (OcrModeFor3M)
                                continue;
                            GetScanImages();
                        }
                        break;
                    case eRPRM_ResultType.RPRM_ResultType_Reader_Graphics_File_Images:
                        {
                            GetFieldPhotos();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads each authenticity XML result by index and checks a fixed list of sections in every
        /// Document_Authenticity element. The outcome goes only to the console.
        /// </summary>
        private void HandleAuthentification(int total)
        {
            int eData = (int)eRPRM_ResultType.RPRM_ResultType_Docs_Authenticity;
            for (int i = 0; i < total; i++)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml((string)m_RegulaReader.CheckReaderResultXML(eData, i, 0));

                XmlNodeList nodes = document.GetElementsByTagName("Document_Authenticity");

                for (int k = 0; k < nodes.Count; k++)
                {
                    XmlElement node = (XmlElement)nodes.Item(k);

                    Validate(node, "Photo_Area");
                    Validate(node, "ImagePattern");
                    Validate(node, "UV_Luminescence");
                    Validate(node, "UV_Background");
                    Validate(node, "UV_Fibers");
                    Validate(node, "IR_Photo");
                    Validate(node, "IR_B900");
                    Validate(node, "IR_Visibility");
                    Validate(node, "Axial_Protection");
                    Validate(node, "OCRSecurityText");   
                }
            }
        }

        /// <summary>
        /// Looks at the first element named param and reads its first Result. It logs only when a
        /// OneElement child exists, printing OK for "1" and "!" for any other value.
        /// </summary>
        private void Validate(XmlElement item, string param)
        {
            string result;
            XmlElement checkElement = (XmlElement)item.GetElementsByTagName(param).Item(0);
            if (checkElement != null)
            {
                result = checkElement.GetElementsByTagName("Result").Item(0).InnerText;
                if (checkElement.GetElementsByTagName("OneElement").Count > 0)
                {
                    if (result == "1")
                    {
                        Console.WriteLine(param + " - OK");
                    }
                    else
                    {
                        Console.WriteLine(param + " - !");
                    }
                }
            }
        }

        /// <summary>
        /// Fills the MRZ/OCR flags and PageReaderResult of _currenScan from the XML results.
        /// </summary>
        private void HandleMrzAndOcr(int total)
        {
            Dictionary<int, XmlDocument> data = new Dictionary<int, XmlDocument>()
            {
                { (int)eRPRM_ResultType.RPRM_ResultType_MrzOcr_Result, null }
            };

            bool isMrzResult = false;
            bool isOcrResult = false;
            // A DBNull from GetMRZLines means there is no MRZ, so every result counts as OCR.
            // Otherwise the first result is taken as MRZ and OCR needs a second one. For example,
            // an MRZ with total 1 gives MRZ only, and total 2 gives both.
            if (m_RegulaReader.GetMRZLines() is DBNull)
            {
                isMrzResult = false;
                isOcrResult = total > 0;
            }
            else
            {
                isMrzResult = true;
                isOcrResult = total > 1;
            }

            if (!isMrzResult && !isOcrResult)
                return;

            // Every document that contains field analysis replaces the single dictionary entry,
            // and all results share that same dictionary. The last qualifying document is
            // therefore the one that gets parsed.
            for (int i = 0; i < total; i++)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml((string)m_RegulaReader.CheckReaderResultXML((int)eRPRM_ResultType.RPRM_ResultType_MrzOcr_Result, i, 0));

                XmlNodeList nodes = document.GetElementsByTagName("Document_Field_Analysis_Info");
                if (nodes.Count == 0 || !(isMrzResult || isOcrResult))
                    continue;
                data[(int)eRPRM_ResultType.RPRM_ResultType_MrzOcr_Result] = document;
                _currenScan.IsMrzResult = isMrzResult;
                _currenScan.IsOcrResult = isOcrResult;
                _currenScan.PageReaderResult = new RegulaCardReaderResult(data);
            }
        }

        /// <summary>
        /// Sets the PDF417 text from the reader's barcode modules.
        /// </summary>
        private void HandleBarCode()
        {
            int nTotal = m_RegulaReader.GetBarcodeModuleCount();
            if (nTotal == 0)
            {
                return; //no barcode found
            }

            Byte[] pBarcode = null;
            // Only modules longer than 40 bytes count, and the last such module wins. With modules
            // of 12 and 300 bytes, the 300-byte module is decoded as ASCII.
            for (int i = 0; i < nTotal; i++)
            {
                Byte[] barcode = (Byte[])m_RegulaReader.GetBarcodeModuleDataByIdx(i);
                if (barcode != null && barcode.Length > 40)
                {
                    pBarcode = barcode;
                }
            }

            if (pBarcode != null)
            {
                _currenScan.Pdf417 = Encoding.ASCII.GetString(pBarcode);
            }
        }

        /// <summary>
        /// The indexer replaces any image already stored under the same type.
        /// </summary>
        private void GetScanImages()
        {
            if (_pageCfg.NormalImage)
            {
                // The full white light index is used for the Front image, and
                // TryOcrOnFrontImages appends Front images under the same index, so the two must
                // stay paired.
                var visualImg = m_RegulaReader.GetReaderFileImageByLightIndex((int)eRPRM_Lights.RPRM_Light_White_Full);
                if (CheckImage(visualImg))
                {
                    _currenScan.Images[ImagesType.Normal] = (Byte[])visualImg;
                }
            }
            if (_pageCfg.IrImage)
            {
                var irImg = m_RegulaReader.GetReaderFileImageByLightIndex((int)eRPRM_Lights.RPRM_Lights_IR);
                if (CheckImage(irImg))
                {
                    _currenScan.Images[ImagesType.Ir] = (Byte[])irImg;
                }
            }
            if (_pageCfg.UvImage)
            {
                var uvImg = m_RegulaReader.GetReaderFileImageByLightIndex((int)eRPRM_Lights.RPRM_Lights_UV_Vector);
                if (CheckImage(uvImg))
                {
                    _currenScan.Images[ImagesType.Uv] = (Byte[])uvImg;
                }
            }
        }

        /// <summary>
        /// Unlike the indexer in GetScanImages, Add requires that Face and Signature are not
        /// already in Images.
        /// </summary>
        private void GetFieldPhotos()
        {
            if (ExternalConfig.EnableSaveFace)
            {
                var face = m_RegulaReader.GetReaderGraphicsBitmapByFieldType((int)eVisualFieldType.FT_PORTRAIT);
                if (CheckImage(face))
                {
                    _currenScan.Images.Add(ImagesType.Face, (Byte[])face);
                }
            }
            if (ExternalConfig.EnableSaveSignature)
            {
                var signature = m_RegulaReader.GetReaderGraphicsBitmapByFieldType((int)eVisualFieldType.FT_SIGNATURE);
                if (CheckImage(signature))
                {
                    _currenScan.Images.Add(ImagesType.Signature, (Byte[])signature);
                }
            }
        }

        /// <summary>
        /// Accepts only non-empty byte arrays. Any other object the reader returns is written to
        /// the console and rejected.
        /// </summary>
        private bool CheckImage(object img)
        {
            if (img == null)
                return false;
            if (!(img is Byte[]))
            {
                Console.WriteLine(img.ToString());
                return false;
            }
            return ((Byte[])img).Length != 0;
        }

        #endregion private methdos

        #region IOcrModule

        public bool IsOcrFinished { get; private set; }

        /// <summary>
        /// True only when both the front and back normal images are loaded.
        /// </summary>
        public bool TwoSidesOcr
        {
            get
            {
                return OcrImages != null &&
                    OcrImages.ContainsKey(ImagesType.Normal) && OcrImages.ContainsKey(ImagesType.NormalBack);
            }
        }

        /// <summary>
        /// The loaded images are merged before the hand-off so the dispatched scan carries them,
        /// overwriting any entry with the same key. The reader, processor and scan are then reset
        /// for the next document, and OcrImages is emptied.
        /// </summary>
        public void HandleResult()
        {
            foreach (var image in OcrImages)
            {
                _currenScan.Images[image.Key] = image.Value;
            }
            _scanProcessor.HandleResult(_currenScan);
            m_RegulaReader.ClearResults();
            _scanProcessor.Refresh();
            _currenScan = new ScanResult(ReaderType.Regula);
            OcrImages.Clear();
        }

        /// <summary>
        /// Replaces the contents of the existing OcrImages dictionary instead of swapping in the
        /// caller's instance.
        /// </summary>
        public void LoadImages(Dictionary<ImagesType, byte[]> images)
        {
            OcrImages.Clear();
            foreach (var item in images)
                OcrImages.Add(item.Key, item.Value);
        }

        /// <summary>
        /// Clears earlier reader results so they do not mix with this pass. The OCR flag is set
        /// before processing starts, so the event handlers see it. Only image types present in
        /// OcrImages are appended, and exceptions are reported rather than rethrown.
        /// </summary>
        public void TryOcrOnFrontImages()
        {
            try
            {
                _scanProcessor.Refresh();
                m_RegulaReader.ClearResults();
                OcrModeFor3M = true;
                NotificationManager.Instance.NotifyInfo("OCR module recieved data from FRONT side.", "Image Processing");
                if (OcrImages.ContainsKey(ImagesType.Normal))
                    AppendImageToVirtualReader(eRPRM_Lights.RPRM_Light_White_Full, OcrImages[ImagesType.Normal]);
                if (OcrImages.ContainsKey(ImagesType.Ir))
                    AppendImageToVirtualReader(eRPRM_Lights.RPRM_Lights_IR, OcrImages[ImagesType.Ir]);
                if (OcrImages.ContainsKey(ImagesType.Uv))
                    AppendImageToVirtualReader(eRPRM_Lights.RPRM_Lights_UV_Vector, OcrImages[ImagesType.Uv]);
                DoOcrProcess();
            }
            catch (Exception ex)
            {
                ErrorHelper.Instance.ProcessException(ex);
            }
        }

        /// <summary>
        /// Same steps as the front pass, except that the back-side images are appended under the
        /// same three light indices.
        /// </summary>
        public void TryOcrOnBackImages()
        {
            try
            {
                _scanProcessor.Refresh();
                m_RegulaReader.ClearResults();
                OcrModeFor3M = true;
                NotificationManager.Instance.NotifyInfo("OCR module recieved data from BACK side.", "Image Processing");
                if (OcrImages.ContainsKey(ImagesType.NormalBack))
                    AppendImageToVirtualReader(eRPRM_Lights.RPRM_Light_White_Full, OcrImages[ImagesType.NormalBack]);
                if (OcrImages.ContainsKey(ImagesType.IrBack))
                    AppendImageToVirtualReader(eRPRM_Lights.RPRM_Lights_IR, OcrImages[ImagesType.IrBack]);
                if (OcrImages.ContainsKey(ImagesType.UvBack))
                    AppendImageToVirtualReader(eRPRM_Lights.RPRM_Lights_UV_Vector, OcrImages[ImagesType.UvBack]);
                DoOcrProcess();
            }
            catch (Exception ex)
            {
                ErrorHelper.Instance.ProcessException(ex);
            }
        }

        /// <summary>
        /// The format is always given as ".jpg", whatever the bytes hold. The returned code is cast
        /// to the error-code enum and passed to ErrorDebugLog.
        /// </summary>
        private void AppendImageToVirtualReader(eRPRM_Lights type, byte[] img)
        {
            var code = (eRPRM_ErrorCodes)m_RegulaReader.AppendImage(img, ".jpg", (int)type, 0);
            ErrorDebugLog(code);
        }

        private void DoOcrProcess()
        {
            // Starts processing on the appended images. The results arrive through the reader's
            // processing events.
            var code = (eRPRM_ErrorCodes)m_RegulaReader.DoProcessImages(null);
            ErrorDebugLog(code);
        }

        /// <summary>
        /// False when no processor or scan exists yet. Otherwise true if the current scan has an
        /// MRZ, OCR or PDF417 result.
        /// </summary>
        public bool OcrSuccess()
        {
            if (_scanProcessor == null)
                return false;
            if (_currenScan == null)
                return false;
            return _currenScan.IsMrzResult || _currenScan.IsOcrResult || _currenScan.IsPdf417;
        }

        private void ErrorDebugLog(eRPRM_ErrorCodes code)
        {
        }

        public void ReleaseDocument()
        {
            // Not implemented for this reader; calling it throws.
            throw new NotImplementedException();
        }

        #endregion

    }
}
