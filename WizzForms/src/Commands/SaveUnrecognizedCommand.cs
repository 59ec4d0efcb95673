using DalviVia.Configuration.WizzForms;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Toggles keeping the text of scans that could not be recognised
    /// (ExternalConfig.SaveUnrecognizedCard, which the scan handling reads).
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
            Checked = ExternalConfig.SaveUnrecognizedCard;
        }

        public override void Execute(object argument)
        {
            ExternalConfig.SaveUnrecognizedCard = !ExternalConfig.SaveUnrecognizedCard;
            Checked = ExternalConfig.SaveUnrecognizedCard;
        }
    }
}
