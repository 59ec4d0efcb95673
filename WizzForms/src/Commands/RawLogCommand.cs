using System.IO;
using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Toggles keeping the raw text of every scan (MainWorkItemBaseSettings.RawLog); the saving
    /// service writes it to the RawFiles folder under the application path, which is made when the
    /// log is turned on.
    /// </summary>
    class RawLogCommand : CheckableCommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;
        private readonly string _appPath;

        public RawLogCommand(WorkItem wi, string appPath)
            : base()
        {
            _wi = wi;
            _appPath = appPath;
            _text = "Raw Log";
            Checked = MainWorkItemBaseSettings.Default.RawLog;
        }

        public override void Execute(object argument)
        {
            var cfg = MainWorkItemBaseSettings.Default;
            cfg.RawLog = !cfg.RawLog;
            Checked = cfg.RawLog;
            cfg.Save();
            if (cfg.RawLog && !string.IsNullOrEmpty(cfg.RawFiles))
            {
                Directory.CreateDirectory(Path.Combine(_appPath, cfg.RawFiles));
            }
        }
    }
}
