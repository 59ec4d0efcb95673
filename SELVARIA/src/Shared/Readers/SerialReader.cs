using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SELVARIA.Shared;

namespace Shared
{
    /// <summary>
    /// A magnetic-stripe reader or 2D barcode scanner on a serial port. The bytes of one swipe or
    /// scan arrive in bursts; a scan is complete when the line has been quiet for QuietTime, and it
    /// is then raised through Loaded as text.
    /// </summary>
    public class SerialReader : CardReader
    {
        protected static readonly TimeSpan QuietTime = TimeSpan.FromMilliseconds(150);

        private readonly StringBuilder _buffer = new StringBuilder();
        private readonly Timer _quietTimer;
        protected readonly string PortName;
        protected readonly SerialPortSettings Settings;
        protected SerialPort Port;

        public SerialReader(string portName, SerialPortSettings settings)
        {
            PortName = portName;
            Settings = settings;
            _quietTimer = new Timer(_ => Flush());
            Enabled = Open();
        }

        public override string ID => PortName;

        public override bool IsAvailable => Port != null && Port.IsOpen;

        private static bool _noDeviceListLogged;

        /// <summary>
        /// The serial ports of the machine, by name, each with its device name and, as Sibling,
        /// the device instance path of another interface of the same USB device (the E-Seek M280's
        /// image device beside its serial port), from Windows' device list (WMI). Where that list
        /// cannot be read (Mono), both stay empty, and that is logged once.
        /// </summary>
        public static IEnumerable<SerialPortInfo> GetAvailablePorts()
        {
            var devices = new List<string[]>();
            try
            {
                using (var mos = new ManagementObjectSearcher(@"root\CIMV2", "SELECT Name, Description, PNPDeviceID FROM Win32_PnPEntity"))
                {
                    devices = mos.Get().Cast<ManagementBaseObject>().Select(mo => new[] { (string)mo["Name"] ?? "", (string)mo["Description"] ?? "", (string)mo["PNPDeviceID"] ?? "" }).ToList();
                }
            }
            catch (Exception ex)
            {
                if (!_noDeviceListLogged)
                {
                    _noDeviceListLogged = true;
                    DalviVia.WF.Logging.GlobalLogger.Instance.Warning("SerialReader: the device list cannot be read, the ports have no description or sibling: " + ex.Message);
                }
            }

            return SerialPort.GetPortNames().Distinct().OrderBy(name => name).Select(name =>
            {
                var port = devices.FirstOrDefault(d => d[0].EndsWith("(" + name + ")"));
                if (port == null)
                {
                    return new SerialPortInfo(name, string.Empty);
                }
                string usbDevice = UsbDevice(port[2]);
                var sibling = devices.FirstOrDefault(d => d[2] != port[2] && UsbDevice(d[2]) == usbDevice);
                return new SerialPortInfo(name, port[1], sibling?[2] ?? string.Empty);
            });
        }

        /// <summary>
        /// An interface's device instance path (USB\VID_v&amp;PID_p&amp;MI_nn\parent&amp;nnnn) without its
        /// interface number, the same for every interface of one USB device; other paths as they are.
        /// </summary>
        private static string UsbDevice(string instancePath)
        {
            return Regex.Replace(instancePath, @"&MI_[0-9A-F]+(\\.+)&[0-9A-F]+$", "$1", RegexOptions.IgnoreCase);
        }

        public override void Dispose()
        {
            Enabled = false;
            _quietTimer.Dispose();
            Close();
        }

        protected bool Open()
        {
            try
            {
                Port = new SerialPort(PortName, Settings.BaudRate, Settings.Parity, Settings.DataBits, Settings.StopBits)
                {
                    Handshake = Settings.Handshake,
                    Encoding = Encoding.ASCII
                };
                Port.DataReceived += OnDataReceived;
                Port.ErrorReceived += (s, e) => OnPortError();
                Port.Open();
                return true;
            }
            catch (Exception ex)
            {
                DalviVia.WF.Logging.GlobalLogger.Instance.Warning("SerialReader: cannot open " + PortName + ": " + ex.Message);
                Close();
                return false;
            }
        }

        protected void Close()
        {
            var port = Port;
            Port = null;
            if (port == null)
            {
                return;
            }

            port.DataReceived -= OnDataReceived;
            try
            {
                port.Close();
            }
            catch (Exception)
            {
            }

            port.Dispose();
        }

        /// <summary>
        /// Called when the port reports an error or can no longer be read.
        /// </summary>
        protected virtual void OnPortError()
        {
        }

        private void OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                string text = ((SerialPort)sender).ReadExisting();
                lock (_buffer)
                {
                    _buffer.Append(text);
                }

                _quietTimer.Change(QuietTime, Timeout.InfiniteTimeSpan);
            }
            catch (Exception ex)
            {
                DalviVia.WF.Logging.GlobalLogger.Instance.Warning("SerialReader: reading " + PortName + " failed: " + ex.Message);
                OnPortError();
            }
        }

        private void Flush()
        {
            string scan;
            lock (_buffer)
            {
                scan = _buffer.ToString();
                _buffer.Clear();
            }

            if (Enabled && scan.Trim().Length > 0)
            {
                OnLoaded(scan);
            }
        }
    }
}
