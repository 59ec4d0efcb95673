/*
 * Checkable command for profile auto mapping, kept mutually exclusive with the
 * select-profile-for-every-scan option. Turning it off always succeeds and saves. Turning it on is
 * refused with a warning while that other option is set; otherwise the flag is set, shown in the
 * check mark and saved.
 */
using SELVARIA.UICommands;
using DalviVia.UI;
using DalviVia.UI.Notifications;

namespace WizzForms.Commands
{
    sealed class ProfileAutoMappingCommand : CheckableCommand
    {
        readonly WorkItem _workItem;
        readonly ApplicationSettings _cfg = ApplicationSettings.Default;

        public ProfileAutoMappingCommand(WorkItem workItem)
            : base()
        {
            _text = "Profile Auto Mapping";
            _workItem = workItem;
            Checked = _cfg.ProfileAutoSelector;
        }

        public override void Execute(object argument)
        {
            if (_cfg.ProfileAutoSelector == true)
            {
                _cfg.ProfileAutoSelector = false;
                Checked = _cfg.ProfileAutoSelector;
                _cfg.Save();
            }
            else
            {
                if (_cfg.SelectProfileForScan == true)
                {
                    MessageService.Warning("Auto Mapping can not be active if \"Select Profile For every Scan\" option is active.", "Warning");
                }
                else
                {
                    // ProfileAutoSelector is false on this path, so the negation sets it to true.
                    _cfg.ProfileAutoSelector = !_cfg.ProfileAutoSelector;
                    Checked = _cfg.ProfileAutoSelector;
                    _cfg.Save();
                }                
            }          
        }
    }
}
