using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Toggles keeping the text of scans that could not be recognised
    /// (MainWorkItemBaseSettings.SaveUnrecognized).
    /// </summary>
    class SaveUnrecognizedCommand : CheckableCommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public SaveUnrecognizedCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "Save Unrecognized";
            Checked = MainWorkItemBaseSettings.Default.SaveUnrecognized;
        }

        public override void Execute(object argument)
        {
            var cfg = MainWorkItemBaseSettings.Default;
            cfg.SaveUnrecognized = !cfg.SaveUnrecognized;
            Checked = cfg.SaveUnrecognized;
            cfg.Save();
        }
    }
}
