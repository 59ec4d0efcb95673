using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// The serial-port menu of reader #2, the 2D barcode scanner: its port list and settings.
    /// </summary>
    class BarcodeScannerCommand : SerialPortCommand
    {
        public BarcodeScannerCommand(WorkItem wi)
            : base(wi, Reader.BarcodeScanner)
        {
        }
    }
}
