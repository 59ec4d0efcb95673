using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// The serial-port menu of reader #1, the magnetic stripe reader: its port list and settings.
    /// </summary>
    class MagneticStripeReaderCommand : SerialPortCommand
    {
        public MagneticStripeReaderCommand(WorkItem wi)
            : base(wi, Reader.MagneticStripeReader)
        {
        }
    }
}
