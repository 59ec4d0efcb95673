/*
 * Menu command that shows the station name editor as a modal dialog owned by the main form from
 * the work item's services, disposing it when closed.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using System.Windows;
using System.Windows.Controls;
using WindowFinder;
using WizzForms.Commands.Settings;
using DataStore.LogExport;
using DataStore;
using DataStore.Controls;
using DataStore.DatabaseSqlExpress;
using DalviVia.LicenseManager.License;
using DalviVia.LicenseManager;
using WizzForms.PassThroughScans;
using WizzForms.Controls;

namespace WizzForms.Commands.DataSourceItems
{
    class NameStationCommannd : UICommand
    {
        /// <summary>
        /// Static, so the work item from the most recently constructed instance is used by every
        /// instance.
        /// </summary>
        private static WorkItem _wi;     
        public NameStationCommannd(WorkItem wi) : base()
        {
            _wi = wi;
            Text = Properties.Resources.NameStationText;
        }

        public override void Execute(object argument)
        {

            using (var wnd = new EditNameStation())
            {
                wnd.Owner = _wi.Services.Get<System.Windows.Forms.Form>();
                wnd.ShowDialog();
            }
        }
    }
}
