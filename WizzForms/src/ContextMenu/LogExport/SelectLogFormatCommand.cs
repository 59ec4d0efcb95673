using System;
using DalviVia.Configuration.WizzForms;
using SELVARIA.UICommands;
using WizzForms.ContextMenu.LogExport.Format;

namespace WizzForms.ContextMenu.LogExport
{
    /// <summary>
    /// The log layout submenu: the default columns or the custom template, one of them ticked.
    /// </summary>
    internal class SelectLogFormatCommand : UICommand
    {
        private readonly DefaultFormatCommand _default;
        private readonly CustomLogFormatCommand _custom;

        /// <param name="action">Run after each choice (the parent updates the delimiter item).</param>
        public SelectLogFormatCommand(Action action) : base()
        {
            _text = "Log format";
            Action update = () =>
            {
                _default.Checked = !ExternalConfig.EnableCustomCsvFile;
                _custom.Checked = ExternalConfig.EnableCustomCsvFile;
                action?.Invoke();
            };
            _default = new DefaultFormatCommand(update);
            _custom = new CustomLogFormatCommand(update);
            Items.Add(_default);
            Items.Add(_custom);
        }
    }
}
