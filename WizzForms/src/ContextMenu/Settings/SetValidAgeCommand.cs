using System.Windows.Forms;
using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;
using WizzForms.Views;

namespace WizzForms.ContextMenu.Settings
{
    /// <summary>
    /// Sets the valid age: cards of people younger than MainWorkItemBaseSettings.ThresholdAge are
    /// refused while "Verify Valid Age" is on.
    /// </summary>
    class SetValidAgeCommand : UICommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public SetValidAgeCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "Set Valid Age";
        }

        public override void Execute(object argument)
        {
            var cfg = MainWorkItemBaseSettings.Default;
            using (var dialog = new SettingsDialog(_text))
            {
                var age = dialog.AddField("Valid age (years):", new NumericUpDown { Minimum = 0, Maximum = 120, Value = System.Math.Max(0, System.Math.Min(120, cfg.ThresholdAge)) });
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                cfg.ThresholdAge = (int)age.Value;
                cfg.Save();
            }
        }
    }
}
