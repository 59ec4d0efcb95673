/*
 * Drives an M500 two-sided card reader through CM500api. Init creates the shared device object,
 * registers EventCallback and enables the reader only when the device serial number equals the
 * configured page-reader name. The device then reports each card as event codes. A card-in event
 * clears state and starts a fresh ScanResult. The magnetic-stripe, barcode, RGB, IR and UV events
 * each fetch their data and set one FlagResult flag. Once all five are set, HandleResult stores
 * the six images, fills the barcode and stripe fields and passes the scan to the ScanProcessor,
 * with the barcode orientation deciding rotation and front/back key swapping.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using DalviVia.Detection.Mrz;
using DalviVia.PageReader;
using DalviVia.Readers.Core;
using DalviVia.UI;
using DalviVia.Utils;
using DalviVia.ValidationServices;
using DalviVia.WF.Logging;
using M500.api;
using Shared;

namespace DalviVia.EseekM500
{
    public class M500PageReader : CardReader, IPageReader
    {
        private const string name = "M500";
        /// <summary>
        /// Static, so it is shared by every instance: each Init replaces it and Dispose closes it.
        /// </summary>
        private static CM500api m500;
        private readonly MrzImageProcessor mrzImageProcessor;
        /// <summary>
        /// Supplies NamePageReader, which Init compares with the device serial number.
        /// </summary>
        private static readonly DalviVia.PageReader.AssemblySettings _pageCfg = DalviVia.PageReader.AssemblySettings.Default;
        private static readonly AssemblySettings _cfg = AssemblySettings.Default;
        private ScanProcessor _scanProcessor;
        /// <summary>
        /// Replaced on each card-in event and filled by StoreImage and HandleResult.
        /// </summary>
        private ScanResult _currentScan;
        /// <summary>
        /// Both flags are set by GetBarcodeOrientation and cleared by Refresh; StoreImage applies
        /// them to every image.
        /// </summary>
        private bool _imagesNeedSwap;
        private bool _rotate;
        private string barcode2d;
        private string magnetic;
        private string barcode1d;

        public int m_iLastScan;

        /// <summary>
        /// Records which of the five data events have arrived for the current card.
        /// </summary>
        private FlagResult flagResult;

        // Events from API
        private const int EV_MID_SEN = 1;	// Document detect mid sensor

        private const int EV_MS_RDY = 2;	// Mag stripe available
        private const int EV_NAT_RDY = 3;	// Native image available
        private const int EV_BC_RDY = 4;    // Barcode available
        private const int EV_RGB_RDY = 5;	// VIS image available
        private const int EV_IR_RDY = 6; // IR image available
        private const int EV_UV_RDY = 7; // UV image available

        private const int EV_EJECTED = 8; // Card has been ejected, normal or force
        private const int EV_CANCEL = 9; // User press cancel button on screen
        private const int EV_USB_ON = 10; // usb link active
        private const int EV_USB_OFF = 11; // usb link lost

        private const int EV_CARD_IN = 20; // Insert card detect
        private const int EV_CARD_OUT = 21; // Card removed
        private const int EV_DOOR_OPEN = 24; // Cover door has been opened
        private const int EV_DOOR_CLOSE = 25; // Cover door has been closed
        private const int EV_EJECT_BUT = 26; // eject button has been detected pressed
        private const int EV_CARD_JAM = 29;		// card jam event
        private const int EV_WHITE_CAL = 31;	// white calibration card detected

        private const int EV_CLEAN_CARD = 34; // A cleaning card has inserted

        // Error events from API
        private const int EV_ERR_FW_VER = -1; // Failed to verify FW version
        private const int EV_ERR_BC_VER = -2; // Failed to verify Barcode revision
        private const int EV_ERR_SER_NUM = -3; // Failed to verify serial number
        private const int EV_ERR_AFE_REG = -4; // Failed to verify AFE registers
        private const int EV_ERR_FW_UPGR = -5; // Firmware upgrade required

        public override string SerialNumber { get; set; }

        #region Implementation of IPageReader

        public override string ID { get; }

        #endregion

        /// <summary>
        /// When Init fails the constructor returns early, leaving mrzImageProcessor and
        /// _scanProcessor null; the null-conditional calls elsewhere allow for that.
        /// </summary>
        public M500PageReader(Action<object> fireLoaded)
        {
            flagResult = new FlagResult();
            Enabled = Init();
            if (!Enabled)
            {
                return;
            }
            mrzImageProcessor = new MrzImageProcessor();
            // Marked two-sided because GetImages stores front and back images for every scan.
            _scanProcessor = new ScanProcessor(ReaderType.M500, fireLoaded)
            {
                validator = ValidationContainer.Instance.ExternalValidation,
                IsTwoSidesReader = true
            };
        }

        /// <summary>
        /// All steps share one try block, so if disposing the images throws, Close and the MRZ
        /// processor's disposal are skipped and only the exception is logged.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                GlobalLogger.Instance.Info("M500: dispose");
                Enabled = false;
                m500.m_Images.Dispose();
                m500.Close();
                mrzImageProcessor?.Dispose();
            }
            catch (Exception exception)
            {
                GlobalLogger.Instance.Exception(exception);
            }
        }

        /// <summary>
        /// Order matters: the API must be initialised before the callback and the enhancement
        /// settings are applied, and the serial number is read last. The method returns true only
        /// when the configured name equals the formatted serial, compared as an exact,
        /// case-sensitive string; for example, serial 42 must be configured as "00042". Any
        /// exception is logged and yields false.
        /// </summary>
        public bool Init()
        {
            try
            {
                SerialNumber = string.Empty;
                m500 = new CM500api();
                var res = m500.Init();
                // The success line depends only on the error text being empty; it is written
                // before res is checked.
                if (string.IsNullOrEmpty(m500.m_strError))
                {
                    GlobalLogger.Instance.Info("M500: Success");
                }
                if (res == -1)
                {
                    return false;
                }
                m500.RegCB(EventCallback);
                m500.EnableIrEnhance(_cfg.EnableIrEnhance);
                m500.EnableUvEnhance(_cfg.EnableUvEnhance);
                SetSerialNumber();
                return _pageCfg.NamePageReader == SerialNumber;
            }
            catch (Exception exception)
            {
                GlobalLogger.Instance.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Codes with no case here are ignored, including eject, eject button, native image, white
        /// calibration and cleaning card.
        /// </summary>
        public void EventCallback(int iEvent)
        {
            switch (iEvent)
            {
                case EV_CARD_IN:
                    DocumentIn();
                    break;
                case EV_CARD_OUT:
                    DocumentOut();
                    break;
                case EV_MID_SEN:
                    EvScanMidSen();
                    break;
                case EV_MS_RDY:
                    GetMagneticStripe();
                    break;
                case EV_BC_RDY:
                    GetBarcode();
                    break;
                case EV_RGB_RDY:
                    GetRgbImages();
                    break;
                case EV_IR_RDY:
                    GetIrImage();
                    break;
                case EV_UV_RDY:
                    GetUvImage();
                    break;
                case EV_USB_ON:
                    EvUsbOnline();
                    break;
                case EV_USB_OFF:
                    EvUsbOffline();
                    break;
                case EV_CARD_JAM:
                    EvCardJam();
                    break;
                case EV_CANCEL:
                    EvCancel();
                    break;
                case EV_DOOR_OPEN:
                    EvDoorOpen();
                    break;
                case EV_DOOR_CLOSE:
                    EvDoorClose();
                    break;
                case EV_ERR_FW_VER:
                    EvFwVerError();
                    break;
                case EV_ERR_FW_UPGR:
                    EvFwForceUpg();
                    break;
                case EV_ERR_BC_VER:
                    EvBcVerError();
                    break;
                case EV_ERR_SER_NUM:
                    EvSerialNum();
                    break;
                case EV_ERR_AFE_REG:
                    EvAfeReg();
                    break;
            }
        }

        /// <summary>
        /// Runs once all five flags are set. Barcode128 is the 1D text. Pdf417 takes the 2D text,
        /// or the stripe text when the 2D text is empty. RawData then takes Pdf417, or the 1D text
        /// when Pdf417 is empty. For example, 2D empty, stripe "AB", 1D "12" gives Pdf417 "AB" and
        /// RawData "AB". Any exception is logged and the scan is not handed on.
        /// </summary>
        private void HandleResult()
        {
            try
            {
                GetImages();
                _currentScan.RemoveEmptyImages();
                _currentScan.Barcode128 = barcode1d;
                _currentScan.Pdf417 = string.IsNullOrEmpty(barcode2d) ? magnetic : barcode2d;
                _currentScan.RawData = string.IsNullOrEmpty(_currentScan.Pdf417) ? barcode1d : _currentScan.Pdf417;
                LogResult();
                GlobalLogger.Instance.Info("M500:HandleResult");
                _scanProcessor.HandleResult(_currentScan);
            }
            catch (Exception exception)
            {
                GlobalLogger.Instance.Exception(exception);
            }
        }

        /// <summary>
        /// Refresh runs before the new ScanResult is created, so no flag or buffer from the
        /// previous card can complete this one.
        /// </summary>
        private void DocumentIn()
        {
            Refresh();
            GlobalLogger.Instance.Info("M500:Document In");
            _currentScan = new ScanResult(ReaderType.M500);
            _scanProcessor?.Refresh();
        }

        /// <summary>
        /// Clears the buffers and flags but keeps _currentScan until the next card-in event.
        /// </summary>
        private void DocumentOut()
        {
            Refresh();
        }

        /// <summary>
        /// Clearing the flags means the next card must deliver all five data events again before
        /// HandleResult runs.
        /// </summary>
        private void Refresh()
        {
            barcode1d = null;
            barcode2d = null;
            magnetic = null;
            _imagesNeedSwap = false;
            _rotate = false;
            flagResult?.Refresh();
        }

        private void EvScanMidSen()
        {
        }

        private void GetMagneticStripe()
        {
            HandleMagneticStripe();
        }

        private void GetBarcode()
        {
            HandleBarcode();
        }

        /// <summary>
        /// Front RGB is stored as Normal and back RGB as NormalBack; the right IR and UV bitmaps
        /// become the front keys and the left ones the back keys. StoreImage may then swap each
        /// key. Storing in this order also decides which image GetMrz tries first.
        /// </summary>
        private void GetImages()
        {
            StoreImage(ImagesType.Normal, m500.m_Images.m_RgbFrBmp);
            StoreImage(ImagesType.NormalBack, m500.m_Images.m_RgbBkBmp);
            StoreImage(ImagesType.Ir, m500.m_Images.m_IrRtBmp);
            StoreImage(ImagesType.IrBack, m500.m_Images.m_IrLtBmp);
            StoreImage(ImagesType.Uv, m500.m_Images.m_UvRtBmp);
            StoreImage(ImagesType.UvBack, m500.m_Images.m_UvLtBmp);
        }

        /// <summary>
        /// The API update only refreshes its data; the bitmaps are read later, in GetImages. The
        /// flags stay set until Refresh, so a repeated event after completion calls HandleResult
        /// again.
        /// </summary>
        private void GetRgbImages()
        {
            m500.UpdateRgb();
            flagResult.Rgb = true;
            if (flagResult.IsResultReady())
            {
                HandleResult();
            }
        }

        private void GetIrImage()
        {
            m500.UpdateIr();
            flagResult.Ir = true;
            if (flagResult.IsResultReady())
            {
                HandleResult();
            }
        }

        private void GetUvImage()
        {
            m500.UpdateUv();
            flagResult.Uv = true;
            if (flagResult.IsResultReady())
            {
                HandleResult();
            }
        }

        private void EvUsbOnline()
        {
        }

        private void EvUsbOffline()
        {
        }

        private void EvCardJam()
        {
            GlobalLogger.Instance.Info("M500 Card Jam");
        }

        private void EvCancel()
        {
        }

        private void EvDoorOpen()
        {
            GlobalLogger.Instance.Info("M500 Door Open");
        }

        private void EvDoorClose()
        {
            GlobalLogger.Instance.Info("M500 Door Close");
        }

        /// <summary>
        /// Asks the user whether to reprogram the firmware and logs the answer; ProgFlash is called
        /// only on Yes.
        /// </summary>
        private void EvFwVerError()
        {
            var res = Message.Show(new MessageParameter
            {
                Caption = "M500 Firmware version mismatch",
                Message = "Do you want to sync the M500 firmware?",
                Type = InteractiveMessageType.Question,
                ButtonsSet = InteractiveMessageButtonsSet.YesNo,
            });
            var msg = string.Format("M500 Firmware version mismatch; {0}", res);
            GlobalLogger.Instance.Info(msg);
            if (res == MessageResult.Yes)
            {
                m500.ProgFlash(null);
            }
        }

        private void EvFwForceUpg()
        {
            GlobalLogger.Instance.Error("Upgrading M500 firmware...");
        }

        private void EvBcVerError()
        {
            var msg = "The version of the current barcode decoder is incorrect for Eseek M500." + Environment.NewLine +
                      "Update SD2.dll to the correct version";
            GlobalLogger.Instance.Error(msg);
        }

        private void EvSerialNum()
        {
            GlobalLogger.Instance.Error("Invalid Serial Number");
        }

        private void EvAfeReg()
        {
            GlobalLogger.Instance.Error("Invalid AFE register settings");
        }

        /// <summary>
        /// A leading 0x1D character is removed from the 1D text, so "\x1dABC" becomes "ABC". The
        /// Barcode2D flag is set on this event even when both barcode strings are empty.
        /// </summary>
        private void HandleBarcode()
        {
            m500.UpdateBcData();
            barcode1d = m500.Bc1dString();
            barcode2d = m500.Bc2dString();
            if (!string.IsNullOrEmpty(barcode1d) && barcode1d.StartsWith("\x1d"))
            {
                barcode1d = barcode1d.Substring(1, barcode1d.Length - 1);
            }
            // Orientation is read before the readiness check, so if this event completes the set,
            // HandleResult stores the images swapped and rotated for this card.
            GetBarcodeOrientation();
            flagResult.Barcode2D = true;
            if (flagResult.IsResultReady())
            {
                HandleResult();
            }
        }

        /// <summary>
        /// Traced cases: orientation 1 gives no swap and no rotation, 2 rotates without swapping, 4
        /// swaps and rotates, and any other value, such as 0 or 3, swaps without rotating.
        /// </summary>
        private void GetBarcodeOrientation()
        {
            int orientation = m500.m_BC.iOrient;
            _imagesNeedSwap = (orientation != 1) && (orientation != 2);
            _rotate = (orientation == 2) || (orientation == 4);
        }

        /// <summary>
        /// The three tracks are joined with no separator, and a missing track adds nothing: tracks
        /// "A", empty and "C" give "AC".
        /// </summary>
        private void HandleMagneticStripe()
        {
            m500.UpdateMag();
            magnetic = Encode(m500.m_Data.aryT1) + Encode(m500.m_Data.aryT2) + Encode(m500.m_Data.aryT3);
            flagResult.Magnetic = true;
            if (flagResult.IsResultReady())
            {
                HandleResult();
            }
        }

        /// <summary>
        /// Null or empty input yields an empty string. Encoding.ASCII replaces any byte above 0x7F
        /// with '?'.
        /// </summary>
        private string Encode(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return string.Empty;
            }
            return Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// Waits InitDelay milliseconds (default 2500) before reading the version. A serial of 0
        /// becomes an empty string. Other serials are padded to at least five digits: 42 gives
        /// "00042", while 1234567 stays "1234567".
        /// </summary>
        private void SetSerialNumber()
        {
            Thread.Sleep(_cfg.InitDelay);
            m500.UpdatVer();
            ulong val = m500.m_Version.EsSerNum;
            SerialNumber = val == 0 ? string.Empty : val.ToString(@"00000");
        }

        /// <summary>
        /// Logs only the lengths, with -1 for null or empty, so the card data itself is never
        /// written to the log.
        /// </summary>
        private void LogResult()
        {
            var barcode1dLength = string.IsNullOrEmpty(barcode1d) ? -1 : barcode1d.Length;
            var barcode2dLength = string.IsNullOrEmpty(barcode2d) ? -1 : barcode2d.Length;
            var magneticLength = string.IsNullOrEmpty(magnetic) ? -1 : magnetic.Length;
            var msg = string.Format("{0}:Result: 1D = {1}; 2D = {2}; Magnetic = {3}", name, barcode1dLength, barcode2dLength, magneticLength);
            GlobalLogger.Instance.Info(msg);
        }

        /// <summary>
        /// A null bitmap is logged and skipped. Rotation is applied in place to the bitmap the API
        /// supplied. Swapping negates the key's numeric value, so the image is stored under the
        /// ImagesType member whose value is the negative of the original. The raw, JPEG and MRZ
        /// steps all use the final key.
        /// </summary>
        private void StoreImage(ImagesType key, Bitmap bmp)
        {
            if (bmp == null)
            {
                GlobalLogger.Instance.Warning(string.Format("Image: {0} is null", key));
                return;
            }
            if (_rotate)
            {
                bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }
            if (_imagesNeedSwap)
            {
                key = (ImagesType)(-(int)key);
            }
            AddRawImage(key, bmp);
            AddImage(key, bmp);
            GetMrz(key, bmp);
        }

        /// <summary>
        /// The bitmap is encoded as JPEG. On failure the error is logged and the key is left unset;
        /// a repeated key overwrites the earlier bytes.
        /// </summary>
        private void AddImage(ImagesType key, Bitmap rawImage)
        {
            using (var ms = new MemoryStream())
            {
                byte[] theBytes;
                try
                {
                    rawImage.Save(ms, ImageFormat.Jpeg);
                    theBytes = ms.ToArray();
                }
                catch (Exception e)
                {
                    GlobalLogger.Instance.Exception(e);
                    theBytes = null;
                }
                if (theBytes != null)
                {
                    _currentScan.Images[key] = theBytes;
                }
            }
        }

        /// <summary>
        /// A failure is logged with the key, and the scan continues without that raw image.
        /// </summary>
        private void AddRawImage(ImagesType key, Bitmap rawImage)
        {
            try
            {
                _currentScan.RawImages[key] = new RawImage(rawImage);
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e, string.Format("Cannot save raw image type '{0}'.", key));
            }
        }

        /// <summary>
        /// UV keys are skipped, as is every image after an MRZ has been found, so the first image
        /// in GetImages order that yields an MRZ supplies the result. The check uses the key after
        /// any swap. The resized copy is disposed once it has been processed.
        /// </summary>
        private void GetMrz(ImagesType key, Bitmap bmp)
        {
            if (key == ImagesType.Uv || key == ImagesType.UvBack || _currentScan.IsMrzResult)
            {
                return;
            }
            using (var image = bmp.Resize(1500))
            {
                var mrz = mrzImageProcessor.Process(image.ToByteArray());
                if (!string.IsNullOrEmpty(mrz))
                {
                    _currentScan.IsMrzResult = true;
                    _currentScan.PageReaderResult = "MRZ" + mrz;
                    _currentScan.Mrz = mrz;
                    GlobalLogger.Instance.Info(string.Format("MRZ has been detected on {0}", key));
                }
            }
        }

        #region Implementation of IPageReader

        /// <summary>
        /// Reads false and ignores writes when Init failed and no scan processor exists.
        /// </summary>
        public bool WaitAddImage
        {
            get { return _scanProcessor != null ? _scanProcessor.waitAddImage : false; }
            set
            {
                if (_scanProcessor != null)
                {
                    _scanProcessor.waitAddImage = value;
                }
            }
        }

        /// <summary>
        /// Returns at most one entry: the serial number while enabled, otherwise an empty array.
        /// </summary>
        public string[] GetAvailableReaders()
        {
            return Enabled ? new[] { SerialNumber } : new string[] { };
        }

        /// <summary>
        /// Asks for an extra image by hand: handed on to the scan processor, which (while its wait
        /// window is shown) takes the next scan as an image added to the current result. Does
        /// nothing while the reader is disabled.
        /// </summary>
        public void SetManualImageScan()
        {
            _scanProcessor?.SetManualImageScan();
        }

        /// <summary>
        /// Does nothing: the M500 has no validity LED, and its API (CM500api) offers no call to
        /// signal a result on the device.
        /// </summary>
        public void ChangeLed(bool? isValid)
        {
        }

        #endregion
    }

    /// <summary>
    /// One flag per data event for the current card; none of them is cleared after a result, only
    /// by Refresh.
    /// </summary>
    internal class FlagResult
    {
        internal bool Barcode2D;

        internal bool Magnetic;

        internal bool Ir;

        internal bool Uv;

        internal bool Rgb;

        internal void Refresh()
        {
            Barcode2D = false;
            Magnetic = false;
            Ir = false;
            Uv = false;
            Rgb = false;
        }

        /// <summary>
        /// Requires all five events, so a card that never produces one of them, such as the stripe
        /// event, never reaches HandleResult.
        /// </summary>
        internal bool IsResultReady()
        {
            return Barcode2D && Magnetic && Ir && Uv && Rgb;
        }
    }
}
