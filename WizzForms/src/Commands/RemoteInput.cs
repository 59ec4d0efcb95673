/*
 * Checkable command that toggles the remote input check flag in the external configuration and
 * shows the new value; the check mark starts from the stored flag.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;

namespace WizzForms.Commands
{
    class RemoteInput : CheckableCommand
    {
        private readonly WorkItem _wi;
        ApplicationSettings cfg = ApplicationSettings.Default;

        public RemoteInput(WorkItem wi)
            : base()
        {
            Checked = ExternalConfig.CheckRemoteInput;
            Text = "Remote Machine";
        }

        public override void Execute(object argument)
        {
            ExternalConfig.CheckRemoteInput = !ExternalConfig.CheckRemoteInput;
            Checked = ExternalConfig.CheckRemoteInput;
        }
    }
}
