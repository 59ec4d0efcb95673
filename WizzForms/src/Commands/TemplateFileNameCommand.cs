/*
 * Menu command that opens the file name template builder as a modal dialog and disposes it when it
 * closes. Execute reads nothing back from the dialog, so any result is handled by the dialog
 * itself.
 */
using DalviVia.UI;
using SELVARIA.UICommands;
using System.Windows.Forms;
using ImageProcessing;
using DalviVia.Configuration.WizzForms;
using DalviVia.Utils.Saving.NormalFormat;

namespace WizzForms.Commands
{
    class TemplateFileNameCommand : UICommand
    {
        readonly WorkItem _workItem;
        readonly ApplicationSettings _cfg = ApplicationSettings.Default;
        static ImageProcessedSettings _imgCfg = ImageProcessing.ImageProcessedSettings.Default;

        public TemplateFileNameCommand(WorkItem workItem)
            : base()
        {
            _text = "Select Template File Name";
            _workItem = workItem;
        }

        public override void Execute(object argument)
        {
            using (var frm = new ConstructorNameFiles())
            {
                frm.ShowDialog();
            }
        }
    }
}
