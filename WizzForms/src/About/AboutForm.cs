/*
 * Shows a fixed-size, non-resizable dialog with the product name and version, the assembly
 * description, the licence state and the computer id. The constructor lays out one label and an OK
 * button, and AboutText builds the label's text once from the assembly attributes and the licence
 * manager.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace WizzForms.About
{
    /// <summary>
    /// The About box: product, version, licence state and this computer's id.
    /// </summary>
    internal class AboutForm : Form
    {
        /// <summary>
        /// Filled once in the constructor, so a licence change while the box is open is not shown.
        /// </summary>
        private readonly Label _text;

        /// <summary>
        /// Builds the box from the program's assembly attributes and the licence.
        /// </summary>
        public AboutForm()
        {
            Text = Properties.Resources.About + " " + System.Windows.Forms.Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 150);

            _text = new Label { Location = new Point(12, 12), Size = new Size(336, 95), Text = AboutText() };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 115), Size = new Size(75, 25) };
            Controls.AddRange(new Control[] { _text, ok });
            // OK is both the accept and the cancel button, so Enter and Escape each close the box
            // with DialogResult.OK.
            AcceptButton = ok;
            CancelButton = ok;
        }

        /// <summary>
        /// The text shown.
        /// </summary>
        public string AboutText()
        {
            var assembly = typeof(AboutForm).Assembly;
            // Null when the assembly has no description attribute; the concatenation then leaves
            // that line empty.
            var description = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));
            string licence = DalviVia.LicenseManager.License.License.IsRegistered()
                ? string.Format(Properties.Resources.Registered, Environment.UserName)
                : Properties.Resources.Unregistered;
            return System.Windows.Forms.Application.ProductName + " v." + assembly.GetName().Version + Environment.NewLine +
                   description?.Description + Environment.NewLine + Environment.NewLine +
                   licence + Environment.NewLine +
                   "Computer ID: " + DalviVia.LicenseManager.License.License.ComputerID;
        }
    }
}
