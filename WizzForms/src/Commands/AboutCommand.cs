/*
 * Menu commands for the about box and a help section. The about command shows its form modally and
 * remembers it while open, so a repeated call activates that form rather than opening another; the
 * help section command sets only its caption.
 */
using SELVARIA.Shared;
using SELVARIA.UICommands;
using WizzForms.About;

namespace WizzForms.Commands
{
    class AboutCommand : UICommand
    {
        readonly WorkItem _wi;
        public AboutCommand(WorkItem wi)
            : base()
        {
            _text = Properties.Resources.About;
            _wi = wi;
        }

        AboutForm _aboutForm;

        public override void Execute(object argument)
        {
            if (_aboutForm != null)
            {
                _aboutForm.Activate();
                return;
            }
            try
            {
                using (var form = new AboutForm())
                {
                    _aboutForm = form;
                    form.ShowDialog();
                }
            }
            finally
            {
                // Reset in finally so the next call opens a new form even after ShowDialog throws.
                _aboutForm = null;
            }
        }
    }

    class HelpSectionCommand : UICommand
    {
        readonly WorkItem _wi;
        public HelpSectionCommand(WorkItem wi)
            : base()
        {
            _text = Properties.Resources.Help;
            _wi = wi;
        }

        public override void Execute(object argument)
        {
        }
    }
}
