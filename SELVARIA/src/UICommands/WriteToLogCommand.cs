using SELVARIA.MainWorkItemBase;
using Microsoft.Practices.CompositeUI;

namespace SELVARIA.UICommands
{
    public class WriteToLogCommand : CheckableCommand
    {
        private WorkItem _wi;

        public WriteToLogCommand(WorkItem wi)
        {
            _wi = wi;
            _text = UICommands_Resources.WriteToLog;
            Checked = MainWorkItemBaseSettings.Default.WriteToLog;
        }

        /// <summary>
        /// Only turns logging on. When already checked it returns early, so it cannot be switched
        /// off from this command.
        /// </summary>
        public override void Execute(object argument)
        {
            if (Checked) return;

            Checked = !Checked;
            MainWorkItemBaseSettings.Default.WriteToLog = Checked;
            MainWorkItemBaseSettings.Default.Save(true);
        }
    }
}
