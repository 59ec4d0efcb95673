/*
 * Code-behind for a settings window that logs when it opens and closes and copies the hardware ID
 * to the clipboard.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using DalviVia.ValidationServices.UI.ValidationSettings;
using DalviVia.WF.Logging;

#endregion

namespace DalviVia.ValidationServices.UI.ValidationSettings
{
    public partial class ValidationSettingsV : Window
    {
        public ValidationSettingsV()
        {
            InitializeComponent();
            GlobalLogger.Instance.Info("ValidationSettings Shown");
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ((ValidationSettingsVM) this.DataContext).ApplySettings();
            GlobalLogger.Instance.Info("ValidationSettings Closed");
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject (((ValidationSettingsVM) this.DataContext).HardwareID);
        }
    }
}
