/*
 * Toggles a checkable command whose state mirrors the stored WriteToLog setting, starting from
 * that setting and saving it after each toggle.
 */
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
            // Starting from the saved value keeps the check mark in step with the setting across
            // runs.
            Checked = MainWorkItemBaseSettings.Default.WriteToLog;
        }

        /// <summary>
        /// Turns logging on or off and saves the setting.
        /// </summary>
        public override void Execute(object argument)
        {
            Checked = !Checked;
            // The setting is written from the already flipped state, so it matches what the
            // command shows.
            MainWorkItemBaseSettings.Default.WriteToLog = Checked;
            MainWorkItemBaseSettings.Default.Save(true);
        }
    }
}
