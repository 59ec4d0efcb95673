/*
 * Processes each scan result from a document reader: it can pair two single-sided scans into one
 * result for ID validation, hands the recognized MRZ, PDF417 or OCR data to the callback given at
 * construction, and stores the captured images through ScanImagesKeeper. HandleResult is the entry
 * point and works under the _sync lock. A notification window on its own STA thread prompts for a
 * second side or an extra image. Refresh, cancelling that window and the next HandleResult
 * coordinate through _waitingSecondScan, _secondScanStarted, waitAddImage and scan1. Dispose stops
 * the window's dispatcher.
 */
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
#define TRACE

using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using DalviVia.Configuration.WizzForms;
using DalviVia.DocumentCollector;
using DalviVia.ImageProcessing;
using DalviVia.PageReader.UI;
using DalviVia.Readers.Core;
using DalviVia.Validation.Common.Abstractions;
using SELVARIA.Shared;
using DalviVia.Utils;
using DalviVia.WF.Logging;
using DalviVia.LicenseManager.License;
using DalviVia.Online.Utils;
using System.Threading.Tasks;

namespace DalviVia.PageReader
{
    /// <summary>
    /// Provides result handle functions of the IDentification device scanner.IDentification device hereafter called "Reader".
    /// </summary>
    public class ScanProcessor
    {
        private static AssemblySettings _cfg = AssemblySettings.Default;
        private static AssemblyUtilsSettings _cfgutils = AssemblyUtilsSettings.Default;
        private static DalviVia.Configuration.WizzForms.AssemblySettings _cfgMain = DalviVia.Configuration.WizzForms.AssemblySettings.Default;

        /// <summary>
        /// Receives every recognized result: MRZ page data, PDF417 data, an OCR result or an
        /// UnrecognizedResult; MrzFireLoaded and HandleOCR catch exceptions it throws.
        /// </summary>
        private readonly Action<object> FireLoaded;

        public IExternalValidator validator = null;

        private ReaderType reader;               //reader type
        /// <summary>
        /// Holds the first side while the second side is awaited, and serves as the base that
        /// MergeScanSides copies images into; OnUnrecognized also reads its MRZ flag.
        /// </summary>
        private ScanResult scan1;               //First side result
        private Dispatcher _waitNotificationWindowDispatcher;
        /// <summary>
        /// Created lazily on its own thread by ShowWaitNotificationWindow and reused afterwards; it
        /// is only touched through its Dispatcher.
        /// </summary>
        private AutoPromptForImageScanNotificationWindow waitDlg = null;

        /// <summary>
        /// Guards the two second-side flags so that HandleResult, Refresh and the window's cancel
        /// path do not interleave; Monitor locks are reentrant, so CancelWaitingSecondSide can call
        /// HandleResult while already holding it.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Set by Refresh while a second side is awaited, so a later cancel of the window does not
        /// replay the stored first side; cleared by the next processed result.
        /// </summary>
        private bool _secondScanStarted = false;
        /// <summary>
        /// True between storing the first side and receiving the second; WaitSide2 flips it on each
        /// call.
        /// </summary>
        private bool _waitingSecondScan = false;
        /// <summary>
        /// When true, the next scan is treated as an image-only addition: the capture mode becomes
        /// ImagesOnly, side pairing is skipped and the images are saved without parsing.
        /// </summary>
        public bool waitAddImage = false;
        public bool IsTwoSidesReader = false;

        #region Constructors

        public ScanProcessor(ReaderType type, Action<object> fire)
        {
            this.reader = type;
            FireLoaded = fire;
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
			// Nothing to shut down until the notification window has been created, since the
			// dispatcher is only assigned on the window's thread.
			if (_waitNotificationWindowDispatcher == null)
				return;
            // InvokeShutdown ends the Dispatcher.Run loop of the window thread; it is skipped when
            // shutdown is already under way.
            if (!(_waitNotificationWindowDispatcher.HasShutdownStarted || _waitNotificationWindowDispatcher.HasShutdownFinished))
                _waitNotificationWindowDispatcher.InvokeShutdown();
        }

        /// <summary>
        /// Run Profile on image file
        /// </summary>
        /// <param name="txt"></param>
        public void StartScan(string txt)
        {
            GlobalLogger.Instance.Info(txt);
            Refresh();
        }

        public void Refresh()
        {
            ScanImagesKeeper.Instance.Refresh();
            // A pending image addition hides the prompt as soon as a new scan begins.
            if (waitAddImage)
            {
                HideWaitNotificationWindow();
            }

            lock (_sync)
            {
                // Only while a second side is awaited does this mark that it has started, which
                // makes CancelWaitingSecondSide a no-op.
                if (_waitingSecondScan)
                {
                    HideWaitNotificationWindow();
                    _secondScanStarted = true;
                }
            }
        }

        #endregion

        #region Event Treating(Handling) Functions

        public void HandleResult(ScanResult pScanData)
        {
            // A null result is ignored; CancelWaitingSecondSide can pass a null scan1.
            if (pScanData == null)
                return;

            lock (_sync)
            {
                // Empty images are dropped before pairing, so merging and the image list only see
                // real images.
                pScanData.RemoveEmptyImages();

                HandleResultInternal(pScanData);

                ScanImagesKeeper.Instance.Refresh();
            }
        }

        /// <summary>
        /// Handles the event of loading of the scan document from the Reader.
        /// </summary>
        private void HandleResultInternal(ScanResult scan)
        {
            // Old validator results and the shared Parsing.Success flag are cleared, so the check
            // after the switch only sees values stored during this call.
            validator?.ClearResults();
            SELVARIA.Shared.Parsing.Success = null;
            if (_cfgutils.EnableIdValidation && validator != null)
            {
                // When this is the first side of a two-step scan, it is stored and processing
                // stops until the second side or a cancel arrives.
                if (WaitSide2(scan))
                    return;
                // Two-sided readers, OCR readers, image-only additions and scans taken while the
                // validator is disabled are not merged.
                if (!IsTwoSidesReader && reader != ReaderType.Ocr && !waitAddImage && validator.Enabled)
                    scan = MergeScanSides(scan);
                // The merged result and its raw images go to the validator before Submit.
                SetScanRawData(scan); 
                validator.Submit();
            }

            // The upload runs in the background and does not delay the local processing below.
            if (_cfg.EnableCollectData && InternetChecker.isInternetAvailable())
                SendToCloudIds(scan);

            bool IsMrzScanData = scan.IsMrzResult;
            bool IsPdf417ScanData = scan.IsPdf417;
            bool CannotRecognize = false;
            AddImagesToList(scan);
            // The configured mode picks which format is tried first and which may be a fallback,
            // e.g. Mrz accepts PDF417 when no MRZ was read, while MrzAndPdf147 accepts only MRZ.
            SaveScan mode = (SaveScan)_cfg.ScanMode;
            // An image addition overrides the configured mode, so the scan is never parsed, only
            // stored.
            if (waitAddImage)
            {
                mode = SaveScan.ImagesOnly;
                HideWaitNotificationWindow();
            }
            string modeStr = "CaptureMode: " + mode.ToString() + " ; Detected: ";
            if (scan.IsMrzResult)
                modeStr += " MRZ ";
            if (scan.IsPdf417)
                modeStr += " PDF147 ";
            if (scan.IsOcrResult)
                modeStr += " OCR ";
            if (!string.IsNullOrEmpty(scan.Barcode128))
                modeStr += "1D";
            GlobalLogger.Instance.Info(modeStr);

            if (_secondScanStarted)  // if second side scaned
            {
                _secondScanStarted = false;
            }

            // Each case sets CannotRecognize when the accepted format is missing; MrzFireLoaded
            // also sets it when the callback throws.
            switch (mode)
            {
                case SaveScan.Mrz:
                    if (IsMrzScanData)// mrz && mrz
                        MrzFireLoaded(scan.PageReaderResult, ref CannotRecognize);
                    else if (IsPdf417ScanData)// pdf && mrz
                    { FireLoaded(scan.Pdf417); }
                    else
                    {
                        CannotRecognize = true;
                        break;
                    }
                    break;
                case SaveScan.Pdf417:
                    if (IsPdf417ScanData)//pdf && pdf
                        FireLoaded(scan.Pdf417);
                    else if (IsMrzScanData)
                    {// mrz && pdf
                        MrzFireLoaded(scan.PageReaderResult, ref CannotRecognize);
                    }
                    else
                    {
                        CannotRecognize = true;
                        break;
                    }
                    break;
                case SaveScan.MrzAndPdf147:
                    if (IsMrzScanData)
                        MrzFireLoaded(scan.PageReaderResult, ref CannotRecognize);
                    else
                    {
                        CannotRecognize = true;
                        break;
                    }
                    break;
                case SaveScan.Pdf417AndMrz:
                    if (IsPdf417ScanData)
                        FireLoaded(scan.Pdf417);
                    else
                    {
                        CannotRecognize = true;
                        break;
                    }
                    break;
                // ImagesOnly always counts as unrecognized; for an image addition the images are
                // saved at once, the flag is reset and the OCR and unrecognized handling below is
                // skipped.
                case SaveScan.ImagesOnly:
                    CannotRecognize = true;
                    if (waitAddImage)
                    {
                        ScanImagesKeeper.Instance.Save(isMrz: IsMrzScanData, waitAddImage: waitAddImage, reader: ReaderType.None, needSave: true);
                        ScanImagesKeeper.Instance.Refresh();
                        waitAddImage = false;
                        return;
                    }
                    break;
            }

            // Because Success was reset at the start, anything other than a true value stored
            // after that reset marks the scan as unrecognized, even when the callback ran without
            // an exception.
            if (SELVARIA.Shared.Parsing.Success == null || SELVARIA.Shared.Parsing.Success == false)
                CannotRecognize = true;

            // The OCR fallback runs for an OCR result from an OCR reader, or for any other reader
            // when ID validation is on; it counts as recognized only when HandleOCR delivered a
            // result.
            if (CannotRecognize && ((scan.IsOcrResult && scan.ReaderType == ReaderType.Ocr) || (scan.ReaderType != ReaderType.Ocr && _cfgutils.EnableIdValidation)))
                CannotRecognize = !HandleOCR(scan);

            if (CannotRecognize)
            {
                OnUnrecognized();
                ScanImagesKeeper.Instance.Refresh();
                return;
            }

            // needSave is true here only in ImagesOnly mode, which can reach this point only after
            // the OCR fallback succeeded.
            if (!_cfg.EnableSaveImagesFirst)
                ScanImagesKeeper.Instance.Save(isMrz: IsMrzScanData, waitAddImage: waitAddImage, reader: ReaderType.None, needSave: mode == SaveScan.ImagesOnly);

            ScanImagesKeeper.Instance.Refresh();

            if (_cfgutils.EnableCustomFileFormat)
            {
                // With the custom file format the scan counter is raised and saved once per
                // recognized scan.
                _cfgutils.ScanCount++;
                _cfgutils.Save(true);
            }
            // With IsMrz true this reduces to NotPromptForMRZPassportImageScan && !IsPdf417, so
            // only an MRZ-only scan with prompting turned off skips the dialogs; a scan without
            // MRZ always shows them.
            if ((!IsMrzScanData || _cfg.NotPromptForMRZPassportImageScan) & IsMrzScanData && !IsPdf417ScanData)
                return;
            else
                ShowAdditionDialogs();
        }

        public static void SendToCloudIds(ScanResult data)
        {
            // Runs on the thread pool without being awaited; any failure is only logged, so the
            // caller never sees it.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    PackageService.SaveScanResult(data,License.ComputerID);
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance.Exception(ex, "", nameof(SendToCloudIds));
                }
            });
        }

        private bool WaitSide2(ScanResult scan)
        {
            // Pairing only applies to single-sided, non-OCR readers with ID validation on, and
            // never to an image addition.
            if (waitAddImage || IsTwoSidesReader || reader == ReaderType.Ocr || !_cfgutils.EnableIdValidation)
                return false;
            if (_waitingSecondScan)
            {
                // When a first side is already stored, this clears the flag and returns false, so
                // the current scan goes on to be merged as the second side.
                return _waitingSecondScan = !_waitingSecondScan;
            }
            var mrzLines = scan.Mrz;
            if (scan.IsMrzResult && !string.IsNullOrEmpty(mrzLines))
            {
                // MRZ text starting with P or V is processed at once without waiting for another
                // side.
                if (mrzLines.StartsWith("P") || mrzLines.StartsWith("V"))
                {// passports or visas scaning both side - skip
                    return false;
                }
            }
            if (validator != null && validator.Enabled)
            {
                // The first side is kept and the prompt is shown; the flag becomes true and the
                // true result stops HandleResultInternal.
                scan1 = scan;
                ShowWaitNotificationWindow(ScanImageDialogType.ValidationSide2);
                return _waitingSecondScan = !_waitingSecondScan;
            }
            return false;
        }

        private ScanResult MergeScanSides(ScanResult scan2)
        {
            // The stored side is taken and the field cleared, so a side is merged at most once.
            var scan1 = this.scan1;
            this.scan1 = null;

            string mrzLines = scan2.Mrz;
            // With no stored side, with the same object (as when a cancel replays scan1), or with
            // a passport or visa, the scan is kept as the new base and returned unchanged.
            if (scan1 == null || scan1 == scan2
                || (scan2.IsMrzResult && !string.IsNullOrEmpty(mrzLines) && (mrzLines.StartsWith("P") || mrzLines.StartsWith("V"))))
            {// passports or visas scaning both side - skip
                this.scan1 = scan2;
                return scan2;
            }
            // If only the second scan carries recognized data, the two are swapped so that side
            // becomes the base; e.g. first side images only and second side MRZ means the MRZ scan
            // keeps its data and receives the other images.
            if (!(scan1.IsPdf417 || scan1.IsMrzResult || scan1.IsOcrResult || !string.IsNullOrEmpty(scan1.Barcode128)))
            {
                if (scan2.IsPdf417 || scan2.IsMrzResult || scan2.IsOcrResult || !string.IsNullOrEmpty(scan2.Barcode128))
                {
                    var tmpScan = scan1;
                    scan1 = scan2;
                    scan2 = tmpScan;
                }
            }

            foreach (var img in scan2.Images)
            {
                if (img.Value == null)
                {
                    continue;
                }
                var imgType = img.Key;
                // An image type already filled on the base side is stored under its opposite-side
                // type, so a front image from each scan ends up as front and back rather than
                // being overwritten.
                var otherSideType = scan1.Images.ContainsKey(imgType) && scan1.Images[imgType] != null
                    ? ImageTypeCorresponding.GetOtherSideType(imgType)
                    : imgType;
                scan1.Images[otherSideType] = img.Value;
                // The raw image follows its processed image under the same target type.
                if (scan2.RawImages.ContainsKey(imgType))
                    scan1.RawImages[otherSideType] = scan2.RawImages[imgType];
            }
            HideWaitNotificationWindow();
            return scan1;
        }

        private void SetScanRawData(ScanResult pScanData)
        {
            // Only validators that also implement IRawDataHandler receive the reader type, the
            // parsed data and the raw images.
            if(validator is IRawDataHandler rawDataHandler)
            {
                rawDataHandler.SetReader(reader);
                rawDataHandler.SetData(pScanData);
                rawDataHandler.AddRawImages(pScanData.RawImages);
            }
        }

        public void AddImagesToList(ScanResult scan)
        {
            //Add Images to the Images List
            foreach (var img in scan.Images)
                ScanImagesKeeper.Instance.Add(img.Key, img.Value);
        }

        private void MrzFireLoaded(object scan, ref bool cannotRecognize)
        {
            try
            {
                FireLoaded(scan);
            }
            catch (OcrException)
            {
                cannotRecognize = true;
            }
            catch (Exception e)
            {
                cannotRecognize = true;
                SELVARIA.Shared.ErrorHelper.Instance.ProcessException(e);
            }
        }

        private bool HandleOCR(ScanResult scan)
        {
            try
            {
                // An OCR reader that already produced an OCR result is delivered directly, without
                // the validator.
                if (reader == ReaderType.Ocr && scan.IsOcrResult)
                {
                    FireLoaded(scan.PageReaderResult);
                    return true;
                }
                if (validator != null)
                {
                    // Blocks this thread until the validator is initialized and its OCR result is
                    // available; a null result means no recognition.
                    validator.WaitForInit();
                    var ocrResult = validator
                        .GetOcrResultAsync()
                        .GetAwaiter()
                        .GetResult();
                    if (ocrResult != null)
                    {
                        FireLoaded(ocrResult);
                        return true;
                    }
                }
            }
            catch (OcrException) { }
            catch (Exception e)
            {
                SELVARIA.Shared.ErrorHelper.Instance.ProcessException(e);
            }
            return false;
        }

        private bool IsMmmPageReader(ReaderType reader)
        {
            return (reader == ReaderType.Pm35 || reader == ReaderType.Pr35 || reader == ReaderType.Mr50
                                 || reader == ReaderType.Unreal || reader == ReaderType.Pr50);
        }

        /// <summary>
        /// MRZ was loaded and user may have to wait till the 2nd side of the Document is shown.
        /// </summary>
        private void ShowAdditionDialogs()
        {
            // Auto prompts only for single-sided readers; Manual always prompts; other values show
            // nothing.
            switch (((ScanImageDialogType)_cfg.ImageDialogType))
            {
                case ScanImageDialogType.Auto:
                    if (!IsTwoSidesReader)
                        ShowWaitNotificationWindow(ScanImageDialogType.Auto);
                    break;
                case ScanImageDialogType.Manual:
                    ShowWaitNotificationWindow(ScanImageDialogType.Manual);
                    break;
                default:
                    break;
            }
        }

        private void OnUnrecognized()
        {
            GlobalLogger.Instance.Info("OnUnrecognized");
            String unrecStr = "Unrecognized";
            // Placeholder values are written to ExternalConfig before any of the branches below
            // runs.
            ExternalConfig.Number = unrecStr;
            ExternalConfig.LastName = unrecStr;
            ExternalConfig.FirstName = unrecStr;

            // The profile setting is checked first, then auto-save; only when both are off does
            // the user see the warning dialog.
            if (_cfgMain.IsRunProfileOnUnrecognizedScan)
            {
                ScanImagesKeeper.Instance.SaveFront();
                GlobalLogger.Instance.Info("OnUnrecognized - IsRunProfileOnUnrecognizedScan = true");
                FireLoaded(new UnrecognizedResult());
                return;
            }

            if (_cfg.EnableAutoSaveUnrecognizedImages)
            {
                ScanImagesKeeper.Instance.SaveAsUnrecognized();
                return;
            }

            bool waitFlag = true;
            bool isOnlyCapture = false;
            // The warning dialog needs an STA thread; the calling thread polls waitFlag about
            // every millisecond and continues once the dialog is closed.
            var thread = new Thread(() =>
            {
                CannotScanWarningView warn = new CannotScanWarningView();
                warn.ShowDialog();
                isOnlyCapture = warn.IsCaptureImageOnly;
                waitFlag = false;
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            while (waitFlag)
                System.Threading.Thread.Sleep(1);

            // When the user chooses to keep the images only, they are saved as unrecognized or as
            // a normal image save, depending on EnableSaveFileAsUnrecognized.
            if (isOnlyCapture)
            {
                if (_cfg.EnableSaveFileAsUnrecognized)
                {
                    ScanImagesKeeper.Instance.SaveAsUnrecognized();
                    return;
                }
                ScanImagesKeeper.Instance.Save(isMrz: scan1?.IsMrzResult ?? false, waitAddImage: waitAddImage, reader: ReaderType.None, needSave: true);
            }
        }

        #endregion Event Treating(Handling) Functions

        #region Addition window functions

        /// <summary>
        /// Manual mode wait notification on scan the 2nd part of total scan result
        /// </summary>
        public void ShowWaitNotificationWindow(ScanImageDialogType type)
        {
            if (type == ScanImageDialogType.None) return;

            // The second-side prompt does not set waitAddImage, so the second side is still parsed
            // and merged rather than stored as images only.
            if(type != ScanImageDialogType.ValidationSide2)
                waitAddImage = true;
            if (waitDlg == null)
            {
                // The first call creates the window on a background STA thread that runs its own
                // dispatcher loop, which keeps the window responsive while scans are handled
                // elsewhere.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        waitDlg = new AutoPromptForImageScanNotificationWindow();
                        waitDlg.MHandler = this;
                        // Cancel handling is moved to the thread pool, so it runs outside the
                        // window's thread.
                        waitDlg.Canceled += (s, e) => Task.Run(CancelWaitingSecondSide);
                        waitDlg.SetType(type);
                        waitDlg.Show();
                        _waitNotificationWindowDispatcher = waitDlg.Dispatcher;
                        System.Windows.Threading.Dispatcher.Run();
                    }
                    catch (Exception)
                    {
                        waitDlg = null;
                        throw;
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
            }
            else
            {
                // Later calls reuse the existing window and change its type on the window's own
                // thread.
                waitDlg?.Dispatcher.Invoke(new Action(() => waitDlg.ShowWithType(type)));
            }
        }

        private void HideWaitNotificationWindow()
        {
            waitDlg?.Dispatcher.Invoke(waitDlg.Hide);
        }

        public void SetManualImageScan()
        {
            // This has an effect only while the prompt is visible; it then turns the next scan
            // into an image addition in Auto mode.
            if (waitDlg == null || !waitDlg.IsVisible)
                return;
            waitAddImage = true;
            waitDlg.SetTypeThreadSafe(ScanImageDialogType.Auto);
        }

        private void CancelWaitingSecondSide()
        {
            lock (_sync)
            {
                // Once the second side has started, cancelling does nothing; otherwise the stored
                // first side is processed alone, because WaitSide2 clears the waiting flag and
                // MergeScanSides returns the same object unchanged.
                if (_secondScanStarted)
                    return;
                HandleResult(scan1);
                Refresh();
            }
        }
        #endregion
    }
}
