/*
 * Lets the user pick the CSV/XML log export folder. The chosen path is stored only if the access
 * check allows it, together with its UNC form and network share name when they can be resolved,
 * and the settings are then saved.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using DalviVia.UI.Utils;
using System.Windows.Forms;

namespace WizzForms.ContextMenu.LogExport
{
    public class SelectLogFolderPath : UICommand
    {
        AssemblySettings _cfg = AssemblySettings.Default;

        public SelectLogFolderPath():base()
        {
            _text = "Select CSV/XML Log folder";
        }

        public override void Execute(object argument)
        {
            // ShowNewFolderButton lets the user create the target folder from within the dialog.
            using (var browser = new FolderBrowserDialog { ShowNewFolderButton = true })
            {
                if (browser.ShowDialog() == DialogResult.OK)
                {
                    var loc = browser.SelectedPath;
                    // A refused path returns before anything is written, so the previous folder
                    // and network values stay intact.
                    var allow = PathAccessChecker.CheckPath(loc);
                    if (!allow)
                    {
                        return;
                    }
                    _cfg.ExportLogFolderPath = loc;
                    // UNC path and share name are cleared when empty, so a local folder
                    // does not keep any previous network values.
                    var unc = NetworkUtils.GetUNCPath(loc);
                    var shareName = NetworkUtils.GetNetworkName(loc);
                    if (!string.IsNullOrEmpty(unc))
                        _cfg.UncExportLogFolderPath = unc;
                    else
                        _cfg.UncExportLogFolderPath = string.Empty;
                    if (!string.IsNullOrEmpty(shareName))
                    {
                        _cfg.NetworkNameExportLogFolderPath = shareName;
                    }
                    else
                    {
                        _cfg.NetworkNameExportLogFolderPath = string.Empty;
                    }

                    // Saved once after all three values are set, so they are persisted together.
                    _cfg.Save();
                }
            }
        }
    }
}
