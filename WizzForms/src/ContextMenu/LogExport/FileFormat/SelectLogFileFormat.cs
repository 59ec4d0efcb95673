using System;
using System.Linq;
using DalviVia.Configuration.WizzForms;
using SELVARIA.UICommands;

namespace WizzForms.ContextMenu.LogExport.FileFormat
{
    /// <summary>
    /// The log file format submenu: 0 CSV, 1 XML, 2 delimited text; the chosen one is ticked.
    /// </summary>
    internal class SelectLogFileFormat : UICommand
    {
        /// <param name="action">Run after each choice (the parent updates headers and delimiter).</param>
        public SelectLogFileFormat(Action action) : base()
        {
            _text = "File format";
            Action update = () =>
            {
                foreach (var item in Items.OfType<FileFormatCommand>())
                    item.Checked = false;
                var chosen = ExternalConfig.LogExportFileFormat;
                if (chosen >= 0 && chosen < Items.Count)
                    Items[chosen].Checked = true;
                action?.Invoke();
            };
            Items.Add(new FileFormatCommand(update, "CSV (*.csv)", 0));
            Items.Add(new FileFormatCommand(update, "XML (*.xml)", 1));
            Items.Add(new FileFormatCommand(update, "Text (*.txt)", 2));
        }
    }
}
