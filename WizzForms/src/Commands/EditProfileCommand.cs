/*
 * Menu command that opens the profile settings by firing the ShowSettings event topic of its work
 * item, leaving the handling to subscribers.
 */
using SELVARIA.UICommands;
using System;

namespace WizzForms.Commands
{
    class EditProfileCommand : UICommand
    {
        readonly WorkItem _wi;
        public EditProfileCommand(WorkItem wi)
            : base()
        {
            _text = Properties.Resources.Profile_Editor;
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            _wi.EventTopics["event://ShowSettings"].Fire(this, EventArgs.Empty, _wi);
        }
    }
}
