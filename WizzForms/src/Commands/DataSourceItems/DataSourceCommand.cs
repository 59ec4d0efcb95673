/*
 * Menu command that opens the data source dialog, owned by the main window form taken from the
 * work item's services, and prepares the database again only when the user confirms with OK.
 */
using SELVARIA.UICommands;
using System.Windows;
using System.Windows.Controls;
using WindowFinder;
using WizzForms.Commands.Settings;
using DataStore.LogExport;
using DataStore;
using DataStore.Controls;
using DataStore.DatabaseSqlExpress;
using WizzForms.PassThroughScans;

namespace WizzForms.Commands.DataSourceItems
{
    class DataSourceCommand : UICommand
    {
        static ApplicationSettings _cfg = ApplicationSettings.Default;

        private readonly WorkItem _wi;
        public DataSourceCommand(WorkItem wi) : base()
        {
            _text = Properties.Resources.DataSourceNameItem;
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            using (var wnd = new SetDataSourceForm())
            {
                wnd.Owner = _wi.Services.Get<System.Windows.Forms.Form>();
                var result = wnd.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Runs only on OK, so cancelling the dialog leaves the current database setup
                    // untouched.
                    Database.Instance.PrepareDatabase();                    
                }
            }
        }
    }
}
