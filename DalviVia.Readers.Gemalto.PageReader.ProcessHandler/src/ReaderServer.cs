/*
 * Runs a page reader in a separate process, sending commands through PipeCommandSender and
 * receiving JSON events through PipeDataReceiver. The constructor starts the process and waits for
 * both pipes. It then sends ConnectReader with the configured serial number and blocks up to 20
 * seconds for ConnectedToReader, which signals a reset event. On success it creates a
 * ScanProcessor and sends calibration. Each scan is then converted, processed and the document
 * released. A process exit rebuilds pipes and connection; DeInit detaches that restart before
 * sending Exit.
 */
using System;
using System.Threading;
using DalviVia.PageReader;
using DalviVia.Readers.Core;
using DalviVia.Readers.Core.Interaction;
using DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Command;
using DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Data;
using DalviVia.Readers.Gemalto.Utils;
using DalviVia.Utils;
using DalviVia.ValidationServices;
using DalviVia.Validation.Common.Abstractions;
using DalviVia.Validation.Common;
using DalviVia.WF.Logging;
using Shared;

namespace DalviVia.Readers.Gemalto.PageReader.ProcessHandler
{
    public class ReaderServer : CardReader, IPageReader
    {
        #region fields&prop

        private const string logPfx = "GemaltoReaderServer";

        private static readonly AssemblySettings _pageCfg = AssemblySettings.Default;

        private static readonly AssemblyUtilsSettings _cfgutils = AssemblyUtilsSettings.Default;

        /// <summary>
        /// Created in Connect once a reader has answered; null before that.
        /// </summary>
        private DalviVia.PageReader.ScanProcessor _scanProcessor;
        private PipeDataReceiver _receiver;
        private PipeCommandSender _commander;
        private ProcessController _proc;

        /// <summary>
        /// Milliseconds; Connect waits at most 20 s for the ConnectedToReader reply.
        /// </summary>
        private const int pipeConnectTimeout = 20000;

        /// <summary>
        /// Set from the ConnectedToReader message; None means no reader has answered yet.
        /// </summary>
        private ReaderType _connectedReader = ReaderType.None;

        public override string ID => throw new NotSupportedException();

        public override bool IsAvailable { get => throw new NotSupportedException(); }

        /// <summary>
        /// Manual-reset event: Connect resets it before sending ConnectReader, so a signal left
        /// from an earlier connect cannot end the new wait.
        /// </summary>
        private readonly ManualResetEvent _waitForResponce = new ManualResetEvent(false);

        /// <summary>
        /// Every image type a scan can carry; SetListImages drops from the result each one the raw
        /// scan lacks.
        /// </summary>
        private readonly ImagesType[] fullTypeCollection =
        {
                ImagesType.Ir,
                ImagesType.IrBack,
                ImagesType.Uv,
                ImagesType.UvBack,
                ImagesType.Normal,
                ImagesType.NormalBack,
                ImagesType.IT_GREEN_FIELD
            };

        private readonly Action<object> DataLoaded;

        #endregion fields&prop

        #region constructor

        /// <summary>
        /// Does nothing when no page reader is configured (empty or "None"). If process or pipe
        /// setup fails, DataLoaded stays unset and Connect is not called.
        /// </summary>
        public ReaderServer(Action<object> dataLoaded)
        {
            if (string.IsNullOrEmpty(_pageCfg.NamePageReader) || _pageCfg.NamePageReader == "None")
                return;

            if (!InitProcessAndIpc())
            {
                GlobalLogger.Instance.Info("GemaltoReaderServer: Init: False");
                return;
            }

            DataLoaded = dataLoaded;

            Connect();
        }

        #endregion constructor

        #region IPageReader
        /// <summary>
        /// DeInit runs only when Enabled is true, which Connect sets only on success; a failed
        /// Connect has already run DeInit itself.
        /// </summary>
        public override void Dispose()
        {
            GlobalLogger.Instance.Info($"GemaltoReaderServer: Dispose");
            try
            {
                if (Enabled)
                    DeInit();
                _waitForResponce?.Dispose();
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
        }

        #endregion IPageReader

        #region Inits

        private bool InitProcessAndIpc()
        {
            var result = Init();
            GlobalLogger.Instance.Info($"{logPfx}:InitProcessAndIpc: Init: {result}");
            return result;
        }

        /// <summary>
        /// The process is started before the pipes, because InitIpc blocks until a client connects
        /// to both; if the pipes fail, the objects created so far are disposed.
        /// </summary>
        private bool Init()
        {
            try
            {
                var result = InitProcess();
                if (!result)
                {
                    GlobalLogger.Instance.Info("GemaltoReaderServer:Init: InitProcess: Failed");
                    return false;
                }

                result = InitIpc();
                if (!result)
                {
                    GlobalLogger.Instance.Info("GemaltoReaderServer:Init: InitIpc: Failed");
                    _commander?.Dispose();
                    _commander = null;
                    _receiver?.Dispose();
                    _commander = null;
                    _proc?.Dispose();
                    _proc = null;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Both servers start waiting before either wait, so a client may connect to them in any
        /// order. The waits have no timeout, and success needs both pipes connected.
        /// </summary>
        private bool InitIpc()
        {
            try
            {
                // Handlers are assigned before InitAsync, so they are already in place when the
                // first message arrives on the new connection.
                _receiver = new PipeDataReceiver
                {
                    OnScanStart = OnScanStartedHandler,
                    OnReadyConnected = OnReaderConnectedHandler,
                    OnScan = OnScanHandler
                };
                var receiverInit = _receiver.InitAsync();

                _commander = new PipeCommandSender();
                var commanderInit = _commander.InitAsync();
                receiverInit?.Wait();
                commanderInit?.Wait();

                return ((_commander?.Connected ?? false) && (_receiver?.Connected ?? false));
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
                return false;
            }
        }

        private bool InitProcess()
        {
            // RestartReaderOnProcExit is the exit callback, so an unplanned exit of the process
            // rebuilds the connection.
            _proc = new ProcessController(RestartReaderOnProcExit);
            return _proc.Init();
        }

        #endregion Inits
        #region DeInit

        /// <summary>
        /// Order matters: reading stops first, and the exit handler is detached so that Exit does
        /// not trigger a restart. Then Exit is sent, the process gets up to 8 s to end, and only
        /// then is the command pipe closed.
        /// </summary>
        private void DeInit()
        {
            Enabled = false;
            GlobalLogger.Instance.Info("GemaltoReaderServer: DeInit");
            try
            {
                _receiver?.Dispose();
                _proc?.UnsubscribeOnExit();
                _commander?.Execute("Exit");
                _proc?.Dispose();
                _commander?.Dispose();
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Called after ProcessController has disposed itself: the old pipes are closed, a new
        /// process and pipe pair are set up, and the reader is reconnected only if that setup
        /// succeeds.
        /// </summary>
        private void RestartReaderOnProcExit()
        {
            try
            {
                _receiver?.Dispose();
                _commander?.Dispose();
                var initResult = InitProcessAndIpc();
                GlobalLogger.Instance.Info($"Restart Gemalto Page Reader; Restart Init: {initResult}");
                if (initResult)
                    Connect();
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
        }

        #endregion DeInit


        #region events reaction

        /// <summary>
        /// Runs on a background task per ScanReady message. Builds the ScanResult, trims its image
        /// set, passes it to the scan processor, then tells the other process to release the
        /// document. IsMrzResult is true only for an MRZ with a valid checksum.
        /// </summary>
        private void OnScanHandler(ScanRawResult rawScan)
        {
            var scan = new ScanResult(_connectedReader)
            {
                RawData = rawScan.RawPDF417,
                Barcode128 = rawScan.Barcode128,
                Pdf417 = rawScan.Pdf417,
                Mrz = rawScan?.Mrz?.RawMrz,
                PageReaderResult = new MmmPageReaderResult(rawScan.Mrz),
                IsMrzResult = (rawScan.Mrz != null && rawScan.Mrz.ValidCheckSum),
                RawImages = rawScan.RawImages,
                RfidData = rawScan.RfidData,
                RfidDetected = rawScan.RfidDetected
            };

            SetListImages(scan, rawScan);

            // The reader counts as two-sided when both visible images (front and back) are present.
            _scanProcessor.IsTwoSidesReader = (rawScan.RawImages.ContainsKey(ImagesType.Normal)) && (rawScan.RawImages.ContainsKey(ImagesType.NormalBack));
            _scanProcessor.HandleResult(scan);
            ReleaseDocument();
        }

        /// <summary>
        /// For each known type, removes it from scan.Images when the raw scan lacks it, and
        /// otherwise sets it to the raw image data.
        /// </summary>
        private void SetListImages(ScanResult scan, ScanRawResult rawScan)
        {
            foreach (var fulltype in fullTypeCollection)
            {
                if (!rawScan.RawImages.ContainsKey(fulltype))
                    scan.Images.Remove(fulltype);
                else if ((fulltype == ImagesType.Normal) || (fulltype == ImagesType.NormalBack))
                    scan.Images[fulltype] = rawScan.RawImages[fulltype].ImageData;
                else
                    scan.Images[fulltype] = rawScan.RawImages[fulltype].ImageData;
            }
        }

        /// <summary>
        /// The reader is stored before the event is set, so Connect sees the new type as soon as
        /// its wait returns.
        /// </summary>
        private void OnReaderConnectedHandler(ReaderType reader)
        {
            _connectedReader = reader;
            _waitForResponce?.Set();
        }

        /// <summary>
        /// Opens a scan session on the processor and clears raw data held by the external validator
        /// when that validator handles raw data.
        /// </summary>
        private void OnScanStartedHandler()
        {
            _scanProcessor?.StartScan("GemaltoReaderServer: Events: DOC_ON_WINDOW");

            (ValidationContainer.Instance.ExternalValidation as IRawDataHandler)?.Clear();
        }

        #endregion event reaction

        #region public_methods

        private void Connect()
        {
            string readerSerialNumber = _pageCfg.NamePageReader;
            if (string.IsNullOrEmpty(readerSerialNumber) || readerSerialNumber == "None")
            {
                return;
            }

            // Reset before sending, so only a reply to this request ends the wait; the reader is
            // cleared so a stale type cannot count as success.
            _waitForResponce.Reset();
            _connectedReader = ReaderType.None;
            _commander.Execute("ConnectReader", readerSerialNumber);

            GlobalLogger.Instance.Info("GemaltoReaderServer: Connect to s/n: " + readerSerialNumber);
            var result = _waitForResponce.WaitOne(pipeConnectTimeout);
            // Needs both the signal and a reader other than None. A timeout leaves
            // _connectedReader at None.
            Enabled = (_connectedReader != ReaderType.None) && result;
            GlobalLogger.Instance.Info($"{logPfx}: Connected reader: {_connectedReader}; Success: {Enabled}; Timeout 20s: {result}");
            if (Enabled)
            {
                _scanProcessor = new ScanProcessor(_connectedReader, DataLoaded)
                {
                    validator = ValidationContainer.Instance.ExternalValidation
                };
                Configurate();
            }
            else
            {
                DeInit();
            }
        }

        /// <summary>
        /// Sent to the other process as "ScanResult:" followed by the text.
        /// </summary>
        public void SendScanResult(string txt)
        {
            _commander?.Execute("ScanResult", txt);
        }

        public void ReleaseDocument()
        {
            _commander?.Execute("ReleaseDocument");
        }

        /// <summary>
        /// Queries the page readers through ReaderUtils, not through the pipes; a non-zero error
        /// code is logged, but the list is still returned.
        /// </summary>
        public string[] GetAvailableReaders()
        {
            var readers = ReaderUtils.GetAvailablePageReaders(out int errorCode);
            if (errorCode != 0)
                GlobalLogger.Instance.Error($"GetAvailablePageReaders: err code = {errorCode}");
            return readers;
        }

        /// <summary>
        /// With ID validation on, engine SEX selects CALIBRATION_SOLVARIO_ID_CHECKED, APD_ID
        /// selects CALIBRATION_ONLY_WITH_SHARP, and any other engine keeps CALIBRATION_NONE. The
        /// "false" argument sends the update flag as False.
        /// </summary>
        public void Configurate()
        {
            ECalibration calibration = ECalibration.CALIBRATION_NONE;
            if (_cfgutils.EnableIdValidation)
            {
                var engine = ValidationContainer.Instance.CurrentEngine;
                if (engine == ValidationEngine.SEX)
                {
                    calibration = ECalibration.CALIBRATION_SOLVARIO_ID_CHECKED;
                }
                else if (engine == ValidationEngine.APD_ID)
                {
                    calibration = ECalibration.CALIBRATION_ONLY_WITH_SHARP;
                }
            }
            _commander?.Execute("Calibrate", calibration.ToString(), "false");
        }

        /// <summary>
        /// Reads false and ignores writes until a scan processor exists.
        /// </summary>
        public bool WaitAddImage
        {
            get => (_scanProcessor != null) ? _scanProcessor.waitAddImage : false;
            set
            {
                if (_scanProcessor != null) _scanProcessor.waitAddImage = value;
            }
        }

        public void SetManualImageScan()
        {
            _scanProcessor?.SetManualImageScan();
        }

        /// <summary>
        /// Null is sent as the text "null", true and false as "True" and "False"; e.g. true writes
        /// "LedSignal:True".
        /// </summary>
        public void ChangeLed(bool? sgn)
        {
            string sign = (sgn == null) ? "null" : sgn.ToString();
            _commander?.Execute("LedSignal", sign);
        }
        #endregion public_methods
    }
}
