using SELVARIA.UICommands;

namespace WizzForms.ContextMenu.LogExport
{
    /// <summary>
    /// Toggles the line of column names at the top of a new CSV or text log.
    /// </summary>
    internal class IncludeColumnHeaders : CheckableCommand
    {
        private readonly DataStore.AssemblySettings _settings = DataStore.AssemblySettings.Default;

        public IncludeColumnHeaders() : base()
        {
            _text = "Include column headers";
            Checked = _settings.IncludeColumnHeaders;
        }

        public override void Execute(object argument)
        {
            _settings.IncludeColumnHeaders = !_settings.IncludeColumnHeaders;
            Checked = _settings.IncludeColumnHeaders;
            _settings.Save();
        }
    }
}
