/*
 * Opens the authentication settings window. When ID validation is enabled and an external
 * validation exists but is not yet enabled, it first waits for that validation to initialize
 * behind a Waiter with a progress message. A call made while a Waiter is already showing returns
 * at once.
 */
using System;
using System.Windows;
using SELVARIA.UICommands;
using WindowFinder;
using DalviVia.UI;
using DalviVia.ValidationServices.UI.ValidationSettings;
using DalviVia.ValidationServices;
using DataStore;
using DalviVia.Configuration.WizzForms;
using WF = System.Windows.Forms;

namespace WizzForms.Commands.Settings
{
    class ValidationSettingsCommand : UICommand
    {
        readonly WorkItem _wi;
        private DalviVia.Utils.AssemblyUtilsSettings _cfgutils = DalviVia.Utils.AssemblyUtilsSettings.Default;

        public ValidationSettingsCommand(WorkItem wi)
            : base()
        {
            _text = "Authentication Settings";
            _wi = wi;
        }

        /// <summary>
        /// async void: the caller gets control back at the first await, before the window is shown.
        /// </summary>
        public async override void Execute(object argument)
        {
            if (Waiter.IsShowing)
                return;

            if (_cfgutils.EnableIdValidation
                && ValidationContainer.Instance.ExternalValidation != null && !ValidationContainer.Instance.ExternalValidation.Enabled)
            {
                var action = new Action(() =>
                {
                    
                    ValidationContainer.Instance.ExternalValidation?.WaitForInit();
                });

                await new Waiter(action).StartAwait("Authentication initialization...");
            }

            var window = new ValidationSettingsV();
            window.ShowDialog();
        }
    }
}
