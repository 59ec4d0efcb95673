using System;
using System.Drawing;
using System.Windows.Forms;

namespace WizzForms.License
{
    /// <summary>
    /// The trial notice shown at start to an unregistered copy: the scans left and a choice to
    /// register now (DialogResult.Yes) or go on with the trial (DialogResult.No).
    /// </summary>
    internal class TrialMessage : Form
    {
        private readonly Label _message;

        /// <summary>
        /// Builds the notice with the product name as its caption and the trial text.
        /// </summary>
        public TrialMessage(string productName, string text)
        {
            Text = productName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            ClientSize = new Size(360, 140);

            _message = new Label { Text = text, Location = new Point(12, 12), Size = new Size(336, 80) };
            var register = new Button { Text = "Register", DialogResult = DialogResult.Yes, Location = new Point(172, 104), Size = new Size(85, 25) };
            var trial = new Button { Text = "Continue", DialogResult = DialogResult.No, Location = new Point(263, 104), Size = new Size(85, 25) };
            Controls.AddRange(new Control[] { _message, register, trial });
            AcceptButton = trial;
            CancelButton = trial;
        }

        /// <summary>
        /// The trial text shown.
        /// </summary>
        public string Message
        {
            get { return _message.Text; }
        }
    }
}
