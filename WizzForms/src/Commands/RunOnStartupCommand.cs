using System;
using DalviVia.WF.Logging;
using Microsoft.Win32;
using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Toggles starting WizzForms at log-on (MainWorkItemBaseSettings.RunOnStartup): the program is
    /// entered in, or removed from, the current user's Run key.
    /// </summary>
    class RunOnStartupCommand : CheckableCommand
    {
        internal const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        internal const string ValueName = "WizzForms";

        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public RunOnStartupCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "Run on Startup";
            Checked = MainWorkItemBaseSettings.Default.RunOnStartup;
        }

        public override void Execute(object argument)
        {
            var cfg = MainWorkItemBaseSettings.Default;
            cfg.RunOnStartup = !cfg.RunOnStartup;
            Checked = cfg.RunOnStartup;
            cfg.Save();
            Apply(cfg.RunOnStartup);
        }

        /// <summary>
        /// Writes the program's path to the Run key, or removes it.
        /// </summary>
        internal static void Apply(bool enabled)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    if (enabled)
                    {
                        key.SetValue(ValueName, "\"" + typeof(RunOnStartupCommand).Assembly.Location + "\"");
                    }
                    else
                    {
                        key.DeleteValue(ValueName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Run on startup");
            }
        }
    }
}
