/*
 * Checkable command for saving the back image: Execute flips the external configuration flag, and
 * the check mark is read back from it, matching its initial value from construction.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;

namespace WizzForms.Commands
{
    class SelectTTScan_EnableBack : CheckableCommand
    {
        readonly WorkItem _workItem;
        public SelectTTScan_EnableBack(WorkItem workItem)
            : base()
        {
            _text = "Save Back image";
            Checked = ExternalConfig.EnableBackSave;
        }

        public override void Execute(object argument)
        {
            ExternalConfig.EnableBackSave = !ExternalConfig.EnableBackSave;
            Checked = ExternalConfig.EnableBackSave;
        }
    }
}
