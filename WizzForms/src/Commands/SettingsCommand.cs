/*
 * Command that only supplies the Settings caption from resources and keeps the base Execute
 * behaviour.
 */
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    class SettingsCommand : UICommand
    {

        readonly WorkItem _wi;
        public SettingsCommand(WorkItem wi)
            : base()
        {
            _text = Properties.Resources.Settings;
            _wi = wi;
        }
    }
}
