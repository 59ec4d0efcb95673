using System;
using System.Diagnostics;
using DalviVia.Utils;
using DalviVia.WF.Logging;
using SELVARIA.Shared.Eseek280;

namespace DalviVia.Services.DeviceHub
{
    /// <summary>
    /// Runs the E-Seek M280 device hub: the program M280Hub.exe beside this one, which connects to
    /// the channel, works the two M280 devices and reports through server messages. The handler
    /// starts the hub, tells it the device paths whenever it connects, hands every server message
    /// to the callback and ends the hub.
    /// </summary>
    public class DeviceWorkerHandler : IDisposable
    {
        /// <summary>
        /// The hub program's name in the program's folder.
        /// </summary>
        public const string HubProgramName = "M280Hub";

        private readonly object _sync = new object();
        private readonly InterprocessCommunicationService _ipc;
        private readonly Action<object> _dataLoaded;
        private Process _process;
        private string _devicePath1 = string.Empty;
        private string _devicePath2 = string.Empty;
        private bool _disposed;

        /// <summary>
        /// Set when the started hub has left the channel: it is ending, even while its process
        /// still runs.
        /// </summary>
        private bool _hubGone;

        /// <summary>
        /// Binds the handler to a started channel. Each server message is passed to dataLoaded as
        /// it is (a ServerMessage).
        /// </summary>
        public DeviceWorkerHandler(InterprocessCommunicationService ipc, Action<object> dataLoaded)
        {
            _ipc = ipc;
            _dataLoaded = dataLoaded;
            _ipc.MessageReceived += OnMessage;
            _ipc.Connected += OnConnected;
            _ipc.Disconnected += OnDisconnected;
        }

        /// <summary>
        /// Keeps the device paths and starts the hub unless it is running. A running, connected
        /// hub is sent the paths at once; a new one gets them when it connects. A hub that has
        /// left the channel (after END_PROCESS) is given two seconds to end, then killed, and a
        /// new one is started.
        /// </summary>
        public void Start(string devicePath1, string devicePath2)
        {
            SetDevicePaths(devicePath1, devicePath2);
            lock (_sync)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(DeviceWorkerHandler));
                }
                if (IsRunning(_process) && _hubGone && !_process.WaitForExit(2000))
                {
                    KillProcess();
                }
                if (IsRunning(_process))
                {
                    if (_ipc.IsConnected)
                    {
                        SendPaths();
                    }
                    return;
                }
                _process?.Dispose();
                _hubGone = false;
                bool native;
                _process = ProcessFactory.StartProcess(HubProgramName, out native);
                if (_process == null)
                {
                    throw new InvalidOperationException("The E-Seek M280 hub " + HubProgramName + ".exe cannot be started.");
                }
                GlobalLogger.Instance.Info("M280 hub started, id " + _process.Id);
            }
        }

        /// <summary>
        /// Keeps the device paths that the hub is told when it connects (null is kept as empty).
        /// </summary>
        public void SetDevicePaths(string devicePath1, string devicePath2)
        {
            lock (_sync)
            {
                _devicePath1 = devicePath1 ?? string.Empty;
                _devicePath2 = devicePath2 ?? string.Empty;
            }
        }

        /// <summary>
        /// Ends the hub process at once, if it runs; the handler can start it again.
        /// </summary>
        public void KillProcess()
        {
            lock (_sync)
            {
                if (IsRunning(_process))
                {
                    GlobalLogger.Instance.Info("M280 hub killed, id " + _process.Id);
                    try
                    {
                        _process.Kill();
                        _process.WaitForExit(2000);
                    }
                    catch (Exception e)
                    {
                        GlobalLogger.Instance.Exception(e, "", "M280 KillProcess");
                    }
                }
            }
        }

        /// <summary>
        /// Asks a running hub to end (END_PROCESS), kills it if it has not ended within two
        /// seconds, and stops passing its messages on.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }
                _disposed = true;
            }
            _ipc.MessageReceived -= OnMessage;
            _ipc.Connected -= OnConnected;
            _ipc.Disconnected -= OnDisconnected;
            lock (_sync)
            {
                if (IsRunning(_process))
                {
                    if (_ipc.IsConnected)
                    {
                        _ipc.Send(new ClientMessage { Command = ClientEseekCommands.END_PROCESS, Argument = ";" });
                    }
                    if (!_process.WaitForExit(2000))
                    {
                        KillProcess();
                    }
                }
                _process?.Dispose();
                _process = null;
            }
        }

        private static bool IsRunning(Process process)
        {
            try
            {
                return process != null && !process.HasExited;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private void OnConnected()
        {
            lock (_sync)
            {
                SendPaths();
            }
        }

        private void OnDisconnected()
        {
            lock (_sync)
            {
                _hubGone = true;
            }
        }

        private void SendPaths()
        {
            _ipc.Send(new ClientMessage { Command = ClientEseekCommands.Refresh, Argument = _devicePath1 + ";" + _devicePath2 });
        }

        private void OnMessage(ServerMessage message)
        {
            GlobalLogger.Instance.Info("M280 hub message: " + message.Command);
            _dataLoaded?.Invoke(message);
        }
    }
}
