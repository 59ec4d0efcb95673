/*
 * Connects the pipe channels to the page reader. A PipeCommandReceiver takes commands in and a
 * PipeDataSender sends events and results back. The constructor wires the exit command to stop the
 * sender and set the caller's quit event. It also wires the connect command to ConnectToReader.
 * Init must be called first, and it succeeds only when both pipes report connected.
 * ConnectToReader builds and initialises a Reader on a separate long-running task, routes the
 * receiver's disconnect, release, signal and calibrate commands to it, and reports the resulting
 * reader type through the sender.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DalviVia.Readers.Core;
using DalviVia.Readers.Gemalto;
using DalviVia.Readers.Gemalto.Utils;
using DalviVia.Readers.GemaltoPageReader.Process.DataInteraction.Command;
using DalviVia.Readers.GemaltoPageReader.Process.DataInteraction.Data;
using DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk;
using DalviVia.WF.Logging;

namespace DalviVia.Readers.Gemalto.PageReader.Process.DataInteraction
{
    internal class IpcClientController : IDisposable
    {
        private const string lgMainPfx = "IPC";

        /// <summary>
        /// Stays null until the first connect command; each ConnectToReader call assigns a new
        /// Reader here through InitReader.
        /// </summary>
        private Reader _reader;

        private readonly PipeDataSender _sender;
        private readonly PipeCommandReceiver _receiver;

        /// <summary>
        /// quitEvent belongs to the caller; setting it is the only way this controller asks the
        /// host process to finish.
        /// </summary>
        internal IpcClientController(ManualResetEvent quitEvent)
        {
            _sender = new PipeDataSender();
            _receiver = new PipeCommandReceiver
            {
                OnExit = () =>
                {
                    // The sender stops listening first, then the quit event is set, which releases
                    // the thread blocked in Program.Main.
                    _sender.OnEndListening();
                    quitEvent.Set();
                },
                //Creation process in the second thread improves delay in wizzForms Response 5s.
                OnConnectToReader = ConnectToReader
            };
        }

        /// <summary>
        /// Both pipe tasks are started before either is awaited, so they can connect at the same
        /// time.
        /// </summary>
        internal Boolean Init()
        {
            var taskSender = _sender.InitAsync();
            var taskReceiver = _receiver.InitAsync();

            // Each wait is capped at 1000 ms, so Init blocks for at most about 2 s. A task still
            // running after its wait is not cancelled, and the result below reflects the Connected
            // state at that moment.
            int TaskWaitingTime = 1000;
            if(taskSender   != null)
            {
                taskSender.Wait(TaskWaitingTime);
            }

            taskReceiver?.Wait(TaskWaitingTime);
            // True only when both sides connected; one connected pipe is not enough.
            return _sender.Connected && _receiver.Connected;
        }

        #region IDisposable Support

        public void Dispose()
        {
            GlobalLogger.Instance.Info("IPC: Dispose");
            _sender?.Dispose();
            _receiver?.Dispose();
            _reader?.Dispose();
        }

        #endregion

        /// <summary>
        /// Returns at once. The slow SDK work runs on the task below so the command handler is not
        /// held up.
        /// </summary>
        private void ConnectToReader(String serialNumber)
        {
            var lgMtdPfx = nameof(ConnectToReader);
            var readerType = ReaderUtils.GetReaderBySerialNumber(serialNumber);
            GlobalLogger.Instance.Info(
                $"{lgMainPfx}: {lgMtdPfx}: Device with the serial number {serialNumber} is detected as {readerType} ");
            // The calibration code reads this static type later, so it is stored before the Reader
            // exists. A failed connection below changes only the local copy to None, not this
            // stored value.
            ReaderCalibration.SetReaderType(readerType);
            new Task(() =>
            {
                if (_sender == null)
                {
                    GlobalLogger.Instance.Warning($"IPC: {lgMtdPfx}: sender = null");
                    return;
                }

                InitReader(readerType, serialNumber);
                var conectedTosSdk = false;
                try
                {
                    // An exception from the SDK is logged and treated the same as Init returning
                    // false.
                    conectedTosSdk = _reader.Init();
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance.Exception(ex, "", nameof(ConnectToReader));
                }

                if (!conectedTosSdk)
                {
                    GlobalLogger.Instance.Warning($"IPC: {lgMtdPfx}: cannot connect");
                    // The client is told None instead of the detected type, but the command
                    // handlers below are still attached to this Reader.
                    readerType = ReaderType.None;
                }

                if (_receiver == null)
                {
                    GlobalLogger.Instance.Warning($"IPC: {lgMtdPfx}: receiver = null");
                    return;
                }

                // Disconnect, release and signal now act on this particular Reader instance;
                // calibration goes to the static ReaderCalibration.
                _receiver.OnDisconnectReader = _reader.Dispose;
                _receiver.OnRelease = _reader.ReleaseDocument;
                _receiver.OnSignal = _reader.Signal;
                _receiver.OnCalibrate = ReaderCalibration.CalibrateReader;

                if (_sender == null)
                {
                    GlobalLogger.Instance.Warning($"IPC: {lgMtdPfx}: 2: sender = null");
                    return;
                }

                // Sent last, after the handlers are in place, so the client can send reader
                // commands as soon as it hears this.
                _sender.OnReaderReady(readerType);


            }, TaskCreationOptions.LongRunning).Start();
        }

        /// <summary>
        /// Scan events go straight to the sender. Any error other than the log-activation failure
        /// both notifies the client and runs OnExit, which ends the process.
        /// </summary>
        private void InitReader(ReaderType readerType, string serialNumber)
        {
            _reader = new Reader(readerType, serialNumber)
            {
                OnScan = _sender.OnScanReady,
                OnScanStarted = _sender.OnScanStarted,
                OnError = err =>
                          {
                              _sender.OnError(err);
                              // Reader.InitReaderLog prefixes its message with "Failed DebugLog:",
                              // so a failure to enable the SDK debug log is reported but does not
                              // shut the process down.
                              if(!err.Contains("Failed DebugLog"))
                              {
                                  _receiver.OnExit.Invoke();
                              }
                          }
            };
        }
    }
}
