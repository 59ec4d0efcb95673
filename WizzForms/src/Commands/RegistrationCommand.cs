/*
 * Menu command that shows the registration form modally and, while it is open, keeps a reference
 * so a second call activates it rather than opening another.
 */
using SELVARIA.Shared;
using SELVARIA.UICommands;
using WizzForms.License;
using SELVARIA.MainWorkItemBase;

namespace WizzForms.Commands
{
    class RegistrationCommand : UICommand
    {
        readonly WorkItem _wi;

        public RegistrationCommand(WorkItem wi)
            : base()
        {
            _text = Properties.Resources.Registration;
            _wi = wi;
        }

        RegistrationForm _registrationForm;

        public override void Execute(object argument)
        {
            if (_registrationForm != null)
            {
                _registrationForm.Activate();
                return;
            }
            try
            {
                using (var form = new RegistrationForm())
                {
                    _registrationForm = form;
                    form.ShowDialog();
                }
            }
            finally
            {
                // Runs even if showing the form throws, so the reference never blocks a new form
                // later.
                _registrationForm = null;
            }
        }
    }
}
