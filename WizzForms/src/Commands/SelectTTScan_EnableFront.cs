/*
 * Checkable command that toggles saving of the front image in the external configuration, starting
 * its check mark from the stored flag and rereading it after each toggle.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;

namespace WizzForms.Commands
{
    class SelectTTScan_EnableFront : CheckableCommand
    {
        readonly WorkItem _workItem;
        public SelectTTScan_EnableFront(WorkItem workItem)
            : base()
        {
            _text = "Save Front image";
            Checked = ExternalConfig.EnableFrontSave;
        }

        public override void Execute(object argument)
        {
            ExternalConfig.EnableFrontSave = !ExternalConfig.EnableFrontSave;
            Checked = ExternalConfig.EnableFrontSave;
        }
    }
}
