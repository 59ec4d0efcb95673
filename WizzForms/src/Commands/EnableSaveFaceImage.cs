/*
 * Checkable command that flips the face capture flag in the external configuration on each Execute
 * and shows the new value as its check mark, which starts from the stored flag.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using DalviVia.UI.Notifications;
using ImageProcessing;
using System.Windows.Forms;

namespace WizzForms.Commands
{
    class EnableSaveFaceImage : CheckableCommand
    {
        readonly WorkItem _workItem;
        public EnableSaveFaceImage(WorkItem workItem)
            : base()
        {
            _text = "Capture Face";
            Checked = ExternalConfig.EnableSaveFace;
        }

        public override void Execute(object argument)
        {
            ExternalConfig.EnableSaveFace = !ExternalConfig.EnableSaveFace;

            Checked = ExternalConfig.EnableSaveFace;
        }
    }
}
