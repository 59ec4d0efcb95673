/*
 * Checkable command for custom file name formats. Each Execute flips the check mark, stores it in
 * the utilities settings and saves them, then opens the file name editor modally only when the
 * option has just been turned on.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using DalviVia.Utils;
using WizzForms.Controls.CustomFileNameFormatter;

namespace WizzForms.Commands.Settings
{
    class CustomNamesFormat : CheckableCommand
    {
        private readonly WorkItem _workItem;
        private readonly AssemblyUtilsSettings _cfg = AssemblyUtilsSettings.Default;

        public CustomNamesFormat(WorkItem _wi)
            : base()
        {
            _wi = _workItem;
            Text = Properties.Resources.CustomFileNames;
            Checked = _cfg.EnableCustomFileFormat;
        }

        public override void Execute(object argument)
        {
            Checked = !Checked;
            _cfg.EnableCustomFileFormat = Checked;
            _cfg.Save();

            if (!Checked)
                return;

            var frm = new FileNameEditor();
            frm.ShowDialog();
        }
    }
}
