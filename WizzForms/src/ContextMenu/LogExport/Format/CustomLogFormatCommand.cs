/*
 * Selects the custom log format. Execute turns the custom CSV flag on and runs the owner's
 * callback, then opens the custom template file with its default program when a path is given and
 * the file exists. A failure to start that program goes to the error helper instead of escaping.
 */
using SELVARIA.Shared;
using System.Diagnostics;
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using System;
using DataStore.LogExport;

namespace WizzForms.ContextMenu.LogExport.Format
{
    using Utils = DataStore.LogExport.Utils;
    internal class CustomLogFormatCommand : CheckableCommand
    {
        Action _action;

        public CustomLogFormatCommand(Action action):base()
        {
            Checked = ExternalConfig.EnableCustomCsvFile;
            _text = LogExportResource.CustomLogFormat;
            _action = action;
        }

        public override void Execute(object argument)
        {
            ExternalConfig.EnableCustomCsvFile = true;
            _action();
            var path = Utils.GetCustomTemplatePath();

            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                try
                {
                    Process.Start(path);//open custom template
                }
                catch (Exception e)
                {
                    ErrorHelper.Instance.ProcessException(e);
                }
            }
        }
    }
}
