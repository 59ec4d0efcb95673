/*
 * Selects the default log format by clearing the custom CSV flag and running the owner's callback;
 * the check mark starts as the inverse of that flag.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using System;

namespace WizzForms.ContextMenu.LogExport.Format
{
    internal class DefaultFormatCommand : CheckableCommand
    {
        Action _action;
        public DefaultFormatCommand(Action action):base()
        {
            _action = action;
            Text = LogExportResource.DefaultFormat;
            Checked = !ExternalConfig.EnableCustomCsvFile;
        }
        public override void Execute(object argument)
        {
            ExternalConfig.EnableCustomCsvFile = false;
            _action();
        }
    }
}
