using System.Windows.Forms;
using DalviVia.Screening;
using DalviVia.ValidationServices;
using SELVARIA.UICommands;
using WizzForms.Views;

namespace WizzForms.ContextMenu.Settings
{
    /// <summary>
    /// Sets up screening: the screening services (comma-separated) and the offenders-check token.
    /// With both set, every scanned person is screened from now on; with either empty, screening
    /// stops.
    /// </summary>
    class ScreeningCommand : UICommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public ScreeningCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "Screening";
        }

        public override void Execute(object argument)
        {
            var cfg = DalviVia.Screening.AssemblySettings.Default;
            using (var dialog = new SettingsDialog(_text))
            {
                var services = dialog.AddField("Services:", new TextBox { Text = cfg.Services });
                var token = dialog.AddField("Token:", new TextBox { Text = cfg.OffendersCheckToken });
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                cfg.Services = services.Text.Trim();
                cfg.OffendersCheckToken = token.Text.Trim();
                cfg.Save();
            }

            ValidationContainer.Instance.Screening =
                !string.IsNullOrEmpty(cfg.Services) && !string.IsNullOrEmpty(cfg.OffendersCheckToken)
                    ? new ScreeningService()
                    : null;
        }
    }
}
