/*
 * Checkable command that toggles the signature capture flag in the external configuration; the
 * check mark starts from that flag and is read back from it after each Execute, so the two stay in
 * step.
 */
using SELVARIA.UICommands;
using System.Windows.Forms;
using DalviVia.Configuration.WizzForms;
using DalviVia.UI.Notifications;
using ImageProcessing;

namespace WizzForms.Commands
{
    class EnableSaveSignature : CheckableCommand
    {
        readonly WorkItem _workItem;
        public EnableSaveSignature(WorkItem workItem)
            : base()
        {
            _text = "Capture Signature";
            Checked = ExternalConfig.EnableSaveSignature;
        }

        public override void Execute(object argument)
        {
            ExternalConfig.EnableSaveSignature = !ExternalConfig.EnableSaveSignature;
            Checked = ExternalConfig.EnableSaveSignature;
        }
    }
}
