using System;
using System.Threading;

namespace SELVARIA.Shared
{
    /// <summary>
    /// A serial reader that survives the device being unplugged: when its port fails it is closed
    /// and opened again every few seconds until that succeeds or the reader is disposed.
    /// </summary>
    public class ReliableSerialReader : global::Shared.SerialReader
    {
        private static readonly TimeSpan RetryTime = TimeSpan.FromSeconds(3);
        private readonly Timer _retryTimer;

        public ReliableSerialReader(string portName, SerialPortSettings settings) : base(portName, settings)
        {
            _retryTimer = new Timer(_ => Reopen());
        }

        public override void Dispose()
        {
            _retryTimer.Dispose();
            base.Dispose();
        }

        protected override void OnPortError()
        {
            Close();
            _retryTimer?.Change(RetryTime, Timeout.InfiniteTimeSpan);
        }

        private void Reopen()
        {
            if (!Enabled || IsAvailable)
            {
                return;
            }

            if (!Open())
            {
                _retryTimer.Change(RetryTime, Timeout.InfiniteTimeSpan);
            }
        }
    }
}
