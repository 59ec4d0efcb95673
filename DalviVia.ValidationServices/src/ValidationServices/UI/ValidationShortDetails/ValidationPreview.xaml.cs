/*
 * A WPF window that shows a short validation preview. It can be hidden without being closed, and
 * it saves the shared assembly settings when it closes.
 */
using System;
using System.Windows;

namespace DalviVia.ValidationServices.UI.ValidationShortDetails
{
    /// <summary>
    /// Interaction logic for ValidationPreview.xaml
    /// </summary>
    public partial class ValidationPreview: Window
    {
        private static ValidationServicesAssemblySettings _validcfg = ValidationServicesAssemblySettings.Default;

        public ValidationPreview ()
        {
            InitializeComponent ();
            Focus ();
        }

        public void Hide()
        {
            // Only the visibility changes, so the window object and its state stay alive and the
            // window can be shown again.
            Visibility = Visibility.Hidden;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The settings object is static and shared, so any setting changes made during the
            // session are saved here.
            _validcfg.Save(true);
        }
    }
}
