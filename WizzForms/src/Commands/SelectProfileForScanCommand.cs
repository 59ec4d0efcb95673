/*
 * Checkable command for choosing a profile on every scan, the counterpart of profile auto mapping:
 * the two settings cannot both be on. Clearing it always succeeds and saves. Setting it is refused
 * with a warning while auto mapping is on; otherwise the flag is set, shown and saved.
 */
using SELVARIA.UICommands;
using DalviVia.UI;

namespace WizzForms.Commands
{
    class SelectProfileForScanCommand : CheckableCommand
    {
        readonly WorkItem _workItem;
        readonly ApplicationSettings _cfg = ApplicationSettings.Default;

        public SelectProfileForScanCommand(WorkItem workItem)
            : base()
        {
            _text = Properties.Resources.Select_Profile_for_scan;
            _workItem = workItem;
            Checked = _cfg.SelectProfileForScan;
        }

        public override void Execute(object argument)
        {
            if (_cfg.SelectProfileForScan == true)
            {
                _cfg.SelectProfileForScan = false;
                Checked = _cfg.SelectProfileForScan;
                _cfg.Save();
            }
            else
            {
                if(_cfg.ProfileAutoSelector == true)
                {
                    MessageService.Warning("List of profiles can not be activate if \"Profile Auto Mapping\" option is active.", "Warning");
                }
                else
                {
                    // SelectProfileForScan is false here, so the negation turns it on.
                    _cfg.SelectProfileForScan = !_cfg.SelectProfileForScan;
                    Checked = _cfg.SelectProfileForScan;
                    _cfg.Save();
                }
            }            
        }
    }
}
