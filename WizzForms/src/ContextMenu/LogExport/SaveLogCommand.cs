/*
 * Parent menu item for CSV/XML log export whose check mark mirrors the saved SaveToCSV setting;
 * its sub items are built, added and then enabled in the constructor. Toggling it saves the
 * setting and recomputes which sub items are usable. Most follow the check mark, while column
 * headers and the delimiter also require a delimited file format, and the delimiter further
 * requires the custom format to be off. The format and file-format sub commands call back into
 * this item, so the delimiter and headers items react to their changes.
 */
using SELVARIA.UICommands;
using SELVARIA.Shared;
using SELVARIA.MainWorkItemBase;
using DalviVia.Configuration.WizzForms;
using DataStore.LogExport;

namespace WizzForms.ContextMenu.LogExport
{
    internal class SaveLogCommand : CheckableCommand
    {
        private readonly AssemblySettings _settings = AssemblySettings.Default;

        #region Sub Context Menus
        OpenLogFolderCommand _openFolderItem;
        SelectLogFolderPath _selectCsvLogFolderPath;
        CreateSingleFileForEachScanCommand _createSingleFileForEachScanCommand;
        SelectLogFormatCommand _customCsvFileCommand;
        IncludeColumnHeaders _includeColumnHeaders;
        ColumnDelimeter.SelectColumnDelimeter _selectColumnDelimeter;
        FileFormat.SelectLogFileFormat _selectFileFormat;
        #endregion

        public SaveLogCommand()
        {
            Checked = _settings.SaveToCSV;
            _text = LogExportResource.CsvXmlTrunk;

            // Order matters: the sub items must exist before they are added and before
            // UpdateEnableState and the delimiter check read them, or those calls would hit null
            // fields.
            CreateCsvMenu();
            AddElementsToCsvMenu();
            UpdateEnableState();

            if (_selectColumnDelimeter.Enabled)
                SetBlockingDelimeter();

        }

        public override void Execute(object argument)
        {
            _settings.SaveToCSV = !_settings.SaveToCSV;  
            Checked = _settings.SaveToCSV;
            _settings.Save();
            UpdateEnableState();
        }

        private void CreateCsvMenu()
        {
            _openFolderItem = new OpenLogFolderCommand();
            _selectCsvLogFolderPath = new SelectLogFolderPath();
            _createSingleFileForEachScanCommand = new CreateSingleFileForEachScanCommand();
            _customCsvFileCommand = new SelectLogFormatCommand(() => SetBlockingDelimeter());
            _includeColumnHeaders = new IncludeColumnHeaders() ;
            _selectColumnDelimeter = new ColumnDelimeter.SelectColumnDelimeter() ;
            _selectFileFormat = new FileFormat.SelectLogFileFormat(() => CheckFileFormat());
        }

        private void CheckFileFormat()
        {
            // Formats 0 and 2 count as delimited; any other integer value disables the headers and
            // delimiter choices.
            var isDelimited = ExternalConfig.LogExportFileFormat == 0 ||
                ExternalConfig.LogExportFileFormat == 2;

            _includeColumnHeaders.Enabled = isDelimited;
            // Recomputes only the two format-dependent items; the parent check mark is not
            // consulted here.
            _selectColumnDelimeter.Enabled =isDelimited && !ExternalConfig.EnableCustomCsvFile;                      
        }

        private void SetBlockingDelimeter()
        {
            // Called after the log format changes; the delimiter is usable only for a delimited
            // format with the custom format off.
            _selectColumnDelimeter.Enabled = !ExternalConfig.EnableCustomCsvFile && (
                    ExternalConfig.LogExportFileFormat == 0 ||
                    ExternalConfig.LogExportFileFormat == 2
                );
        }

        private void AddElementsToCsvMenu()
        {
            this.Items.Add(this._openFolderItem);
            this.Items.Add(this._selectCsvLogFolderPath);
            this.Items.Add(this._createSingleFileForEachScanCommand);
            this.Items.Add(this._selectFileFormat);

            this.Items.Add(this._customCsvFileCommand);
            this.Items.Add(this._includeColumnHeaders);
            this.Items.Add(this._selectColumnDelimeter);
        }

        private void UpdateEnableState()
        {
            // Items with no format dependency simply follow the parent check mark.
            _openFolderItem.Enabled = Checked;
            _selectCsvLogFolderPath.Enabled = Checked;

            _customCsvFileCommand.Enabled = Checked;
            this._createSingleFileForEachScanCommand.Enabled = Checked;
            _selectFileFormat.Enabled = Checked;

            var isDelimited = ExternalConfig.LogExportFileFormat == 0 ||
                ExternalConfig.LogExportFileFormat == 2;

            _includeColumnHeaders.Enabled = Checked && isDelimited;
            _selectColumnDelimeter.Enabled = Checked && !ExternalConfig.EnableCustomCsvFile && isDelimited;
        }
    }
}
