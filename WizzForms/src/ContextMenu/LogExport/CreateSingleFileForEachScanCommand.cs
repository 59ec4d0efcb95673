/*
 * Flips the one-file-per-scan log option in the shared settings, saves it at once, and keeps the
 * menu tick equal to the stored value.
 */
using DalviVia.Configuration.WizzForms;
using SELVARIA.UICommands;

namespace WizzForms.ContextMenu.LogExport
{
    /// <summary>
    /// Toggles one log file per scan (IsCreateSingleFileForEachScan) instead of one file for all.
    /// </summary>
    internal class CreateSingleFileForEachScanCommand : CheckableCommand
    {
        private readonly AssemblySettings _settings = AssemblySettings.Default;

        public CreateSingleFileForEachScanCommand() : base()
        {
            _text = "Create a file for each scan";
            Checked = _settings.IsCreateSingleFileForEachScan;
        }

        public override void Execute(object argument)
        {
            // Settings.Default is one shared object, so the new value is visible at once to
            // anything else that reads it; Save makes it last across restarts.
            _settings.IsCreateSingleFileForEachScan = !_settings.IsCreateSingleFileForEachScan;
            Checked = _settings.IsCreateSingleFileForEachScan;
            _settings.Save();
        }
    }
}
