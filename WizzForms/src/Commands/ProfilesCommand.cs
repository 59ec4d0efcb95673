/*
 * Command that only sets its caption from resources and keeps the base Execute.
 */
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    class ProfilesCommand : UICommand
    {
        private readonly WorkItem _wi;

        public ProfilesCommand(WorkItem wi)
            : base()
        {
            _text = Properties.Resources.Profiles;
            _wi = wi;
        }
    }
}
