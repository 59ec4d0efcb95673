using SELVARIA.UICommands;
using WizzForms.ComWriter;

namespace WizzForms.ContextMenu.Settings
{
    /// <summary>
    /// Toggles writing each card to the COM port instead of typing it
    /// (ComWriterSettings.IsComWriterEnabled); its child opens the port settings.
    /// </summary>
    class EnableComWriterCommand : CheckableCommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public EnableComWriterCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "Write to COM port";
            Checked = ComWriterSettings.Default.IsComWriterEnabled;
        }

        public override void Execute(object argument)
        {
            var cfg = ComWriterSettings.Default;
            cfg.IsComWriterEnabled = !cfg.IsComWriterEnabled;
            Checked = cfg.IsComWriterEnabled;
            cfg.Save();
        }
    }
}
