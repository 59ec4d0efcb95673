/*
 * One log export file format option identified by an integer type: it starts checked when the
 * stored format matches, and Execute stores that type, then runs the owner's callback.
 */
using System;
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;

namespace WizzForms.ContextMenu.LogExport.FileFormat
{
    internal class FileFormatCommand : CheckableCommand
    {
        private readonly Action _action;
        private readonly int _type;

        public FileFormatCommand(Action action, string text, int type) : base()
        {
            _type = type;
            Checked = ExternalConfig.LogExportFileFormat == _type;

            // Null text or action is rejected at construction, so Execute can call the callback
            // without a check.
            _text = text ?? throw new ArgumentException("text");
            _action = action ?? throw new ArgumentException("action");
        }

        public override void Execute(object argument)
        {
            ExternalConfig.LogExportFileFormat = _type;
            _action();
        }
    }
}
