/*
 * Makes sure the configured export log folder exists, then asks the Windows shell to open it; any
 * failure goes to the shared error handler instead of escaping the menu click.
 */
using System;
using System.Diagnostics;
using System.IO;
using DalviVia.Configuration.WizzForms;
using SELVARIA.Shared;
using SELVARIA.UICommands;

namespace WizzForms.ContextMenu.LogExport
{
    /// <summary>
    /// Opens the CSV/XML log folder in the file browser, creating it when missing.
    /// </summary>
    internal class OpenLogFolderCommand : UICommand
    {
        public OpenLogFolderCommand() : base()
        {
            _text = "Open CSV/XML Log folder";
        }

        public override void Execute(object argument)
        {
            try
            {
                var folder = AssemblySettings.Default.ExportLogFolderPath;
                // CreateDirectory also creates missing parent folders and does nothing if the
                // folder already exists.
                Directory.CreateDirectory(folder);
                Process.Start(folder);
            }
            catch (Exception e)
            {
                // Reached, for example, when the configured path is empty or invalid, or when
                // access is denied.
                ErrorHelper.Instance.ProcessException(e);
            }
        }
    }
}
