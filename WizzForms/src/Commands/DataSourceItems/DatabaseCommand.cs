/*
 * Checkable menu item that toggles the credit card interface setting in the external
 * configuration, gated by edition. Below the required edition the constructor forces the setting
 * off and Execute only shows the license warning. Otherwise each Execute flips the setting,
 * mirrors it into the check mark, registers or unregisters the hot keys and tells the user with a
 * notification.
 */
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using System.Windows;
using System.Windows.Controls;
using WindowFinder;
using WizzForms.Commands.Settings;
using DataStore;
using DataStore.Controls;
using DataStore.DatabaseSqlExpress;
using DalviVia.LicenseManager.License;
using DalviVia.LicenseManager;
using WizzForms.PassThroughScans;
using DalviVia.UI.Notifications;

namespace WizzForms.Commands.DataSourceItems
{
    using Utils = DalviVia.LicenseManager.Utils;
    class DatabaseCommand : CheckableCommand
    {
        /// <summary>
        /// Static, so each new instance replaces the work item seen by all instances.
        /// </summary>
        private static WorkItem _wi;
        public DatabaseCommand(WorkItem wi) : base()
        {
           _wi = wi;
            Text = Properties.Resources.DatabaseItemText;

            if (Utils.IsPlusEditionOrHigher())
            {
                Checked = ExternalConfig.EnableCreditCardInterface;
            }
            else
            {
                // Forces the stored setting off, not just the check mark, for lower editions.
                ExternalConfig.EnableCreditCardInterface = false;
                Checked = false;
            }

        }

        public override void Execute(object argument)
        {
            if (!Utils.IsPlusEditionOrHigher())
            {
                DalviVia.LicenseManager.License.License.WarningMessage();
                return;
            }

            ExternalConfig.EnableCreditCardInterface = !ExternalConfig.EnableCreditCardInterface;
            Checked = ExternalConfig.EnableCreditCardInterface;
            if (Checked)
            {
                Application.RegisterHotKeyButtonForCreditCardInt();
                NotificationManager.Instance.NotifyInfo("Hot keys F8 and F10 are now enabled!", "");
            }
            else
            {
                Application.UnRegisterHotKeyButtonForCreditCardInt();
                NotificationManager.Instance.NotifyInfo("Hot keys F8 and F10 are now disabled!", "");
            }

        }       
    }
}
