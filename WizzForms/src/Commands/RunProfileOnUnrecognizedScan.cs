/*
 * Checkable command for running a profile on scans that are not recognized. Each Execute flips the
 * assembly setting, mirrors it into the check mark and saves the settings at once, so the choice
 * persists immediately.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using System.Windows.Forms;

namespace WizzForms.Commands
{
    sealed class RunProfileOnUnrecognizedScan : CheckableCommand
    {
        private readonly WorkItem _workItem;
        private readonly AssemblySettings _cfg = AssemblySettings.Default;

        public RunProfileOnUnrecognizedScan(WorkItem workItem)
            : base()
        {
            _text = "Run Profile on unrecognized scan";
            _workItem = workItem;
            Checked = _cfg.IsRunProfileOnUnrecognizedScan;
        }

        public override void Execute(object argument)
        {
            _cfg.IsRunProfileOnUnrecognizedScan = !_cfg.IsRunProfileOnUnrecognizedScan;
            Checked = _cfg.IsRunProfileOnUnrecognizedScan;
            _cfg.Save();
        }
    }
}
