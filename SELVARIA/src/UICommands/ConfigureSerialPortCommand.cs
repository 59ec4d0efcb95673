using SELVARIA.MainWorkItemBase;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace SELVARIA.UICommands
{
    /// <summary>
    /// The last entry of a reader's port menu (SerialPortCommand): opens the port settings of that
    /// reader. It fires event://Device/Configure with the reader, which WorkItemBase answers with
    /// the port settings dialog and, when it is confirmed, a new connection.
    /// </summary>
    public class ConfigureSerialPortCommand : UICommand
    {
        private WorkItem _wi;
        private Reader _reader;

        public ConfigureSerialPortCommand(WorkItem wi, Reader reader)
        {
            _text = UICommands_Resources.ConfigureSerialPort;
            _wi = wi;
            _reader = reader;
        }

        /// <summary>
        /// Fires event://Device/Configure for this command's reader in its work item.
        /// </summary>
        public override void Execute(object argument)
        {
            _wi.EventTopics["event://Device/Configure"].Fire(this, new DataEventArgs<Reader>(_reader), _wi, PublicationScope.WorkItem);
        }
    }
}
