/*
 * Manages the lifetime of an external image-capture device host. Start first creates and starts an
 * interprocess channel. It then builds a device worker from that channel and the data callback,
 * and marks the device as connected. SetOnDataEvent has to run before Start or Restart, because
 * the callback is handed over only when the worker is constructed. SendMessage and the two capture
 * messages all go through the same channel. Stop disposes the worker and channel and clears the
 * connected flag, so a later Start can build them again.
 */
using SELVARIA.Shared.Eseek280;
using DalviVia.WF.Logging;
using System;
using DalviVia.Configuration.WizzForms;

namespace SELVARIA.MainWorkItemBase
{
    internal class EseekM280Manager
    {
        private DalviVia.Services.DeviceHub.DeviceWorkerHandler _m280DeviceHost;
        private DalviVia.Services.InterprocessCommunicationService _ipc;
        /// <summary>
        /// This callback is passed to the device worker when it is constructed. Reassigning the
        /// field afterwards does not change the delegate that an existing worker already holds.
        /// </summary>
        private Action<object> DataLoaded;
        public bool InitOnWfStart;
        public bool IsM280Connected { get; private set; }
        /// <summary>
        /// Read once per process from the shared default image-processing settings. Its
        /// EnableImageCapturing flag gates both Start and Restart.
        /// </summary>
        private static readonly ImageProcessing.EseekSettings eseekcfg = ImageProcessing.EseekSettings.Default;

        public void SetOnDataEvent(Action<object> dataLoaded)
        {
            DataLoaded = dataLoaded;
        }

        public void Start(string devicePath, string devicePath1)
        {
            // Returns with no effect when capturing is disabled or a connection is already marked.
            // A repeated Start therefore keeps the existing channel and worker.
            if (!eseekcfg.EnableImageCapturing || IsM280Connected)
                return;
            // The channel is started before the worker is built, so the worker receives a started
            // channel.
            _ipc = new DalviVia.Services.InterprocessCommunicationService();
            _ipc.Start();
            _m280DeviceHost = new DalviVia.Services.DeviceHub.DeviceWorkerHandler(_ipc, DataLoaded);
            _m280DeviceHost.Start(devicePath, devicePath1);
            IsM280Connected = true;
        }

        public void Restart(string devicePath, string devicePath1)
        {
            if (!eseekcfg.EnableImageCapturing || IsM280Connected)
                return;

            // An existing worker is reused as long as Stop has not cleared it. Only a null worker
            // leads to a new channel and a new worker.
            if (_m280DeviceHost == null)
            {
                _ipc = new DalviVia.Services.InterprocessCommunicationService();
                _ipc.Start();
                _m280DeviceHost = new DalviVia.Services.DeviceHub.DeviceWorkerHandler(_ipc, DataLoaded);
                _m280DeviceHost.Start(devicePath, devicePath1);
            }
            else
                _m280DeviceHost.Start(devicePath, devicePath1);

            IsM280Connected = true;
        }
        
        /// <summary>
        /// The argument joins both paths with a semicolon, so "A" and "B" give "A;B". A null path
        /// becomes an empty segment, so null and "B" give ";B".
        /// </summary>
        public void SendMessage(ClientEseekCommands command, string devicePath1, string devicePath2)
        {
            GlobalLogger.Instance.Info("M280 Set Paths: [" + (devicePath1 ?? "none") + "], [" + (devicePath2 ?? "none") + "]");
            // The paths go to the worker directly here, and also travel inside the message
            // argument.
            _m280DeviceHost?.SetDevicePaths(devicePath1, devicePath2);
            var message = new ClientMessage
            {
                Command = command,
                Argument = devicePath1 + ";" + devicePath2
            };
            GlobalLogger.Instance.Info($"M280 Send Message to 'solvario - wf - pipe': [{message.Command}], " +
                            $"[" + (message.Argument ?? "none") + "]");
            _ipc?.Send(message);
            GlobalLogger.Instance.Info("M280 Message sent");
            // END_PROCESS is the only command that clears the connected flag here. The channel and
            // worker stay in place until Stop.
            if (message.Command == ClientEseekCommands.END_PROCESS)
                IsM280Connected = false;
        }

        public void SendMessageAllowCaptureImage(Reader reader)
        {
            var message = new ClientMessage();
            if (reader == Reader.MagneticStripeReader)
            {
                message.Command = ClientEseekCommands.ALLOW_CAPTURE_IMAGE_MSR;
            }
            else if (reader == Reader.BarcodeScanner)
            {
                message.Command = ClientEseekCommands.ALLOW_CAPTURE_IMAGE_BARCODE;
            }
            // Capture messages carry no paths, only the separator.
            message.Argument = ";";
            GlobalLogger.Instance.Info($"M280 send massage to {reader}: {message.Command}");
            _ipc?.Send(message);
            GlobalLogger.Instance.Info("M280 Message sent");
        }

        public void SendMessageStartCaptureImage(Reader reader)
        {
            var message = new ClientMessage();
            if (reader == Reader.MagneticStripeReader)
            {
                message.Command = ClientEseekCommands.START_CAPTURE_IMAGE_MSR;
            }
            else if (reader == Reader.BarcodeScanner)
            {
                message.Command = ClientEseekCommands.START_CAPTURE_IMAGE_BARCODE;
            }
            message.Argument = ";";
            GlobalLogger.Instance.Info($"M280 send massage to {reader}: {message.Command}");
            _ipc?.Send(message);
            GlobalLogger.Instance.Info("M280 Message sent");            
        }

        /// <summary>
        /// Disposal happens only while connected. The references and the flag are reset in every
        /// case, so the next Start or Restart builds fresh objects.
        /// </summary>
        public void Stop()
        {
            if (IsM280Connected)
            {
                _m280DeviceHost?.Dispose();
                _ipc?.Dispose();
            }
            _m280DeviceHost = null;
            _ipc = null;
            IsM280Connected = false;
        }

        public void KillProccess()
        {
            _m280DeviceHost?.KillProcess();
        }
    }
}
