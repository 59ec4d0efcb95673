/*
 * Holds the five line settings used to open a serial port, in a mutable object.
 */
using System.IO.Ports;

namespace SELVARIA.Shared
{
    /// <summary>
    /// Line settings of a serial reader's port.
    /// </summary>
    public class SerialPortSettings
    {
        public SerialPortSettings(int baudRate, int dataBits, Parity parity, StopBits stopBits, Handshake handshake)
        {
            BaudRate = baudRate;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
            Handshake = handshake;
        }

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public Handshake Handshake { get; set; }

        /// <summary>
        /// Copies all five values into a new instance, so a copy changed through the public setters
        /// leaves the original as it was.
        /// </summary>
        public SerialPortSettings Clone()
        {
            return new SerialPortSettings(BaudRate, DataBits, Parity, StopBits, Handshake);
        }
    }
}
