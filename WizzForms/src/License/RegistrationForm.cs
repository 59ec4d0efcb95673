using System;
using System.Drawing;
using System.Windows.Forms;
using DalviVia.LicenseService;
using DalviVia.WF.Logging;

namespace WizzForms.License
{
    /// <summary>
    /// The registration dialog: shows this computer's id and the licence state, and sends a
    /// licence key to the licence service for this computer.
    /// </summary>
    internal class RegistrationForm : Form
    {
        private readonly TextBox _key;
        private readonly Label _state;

        /// <summary>
        /// Builds the dialog with the computer id, the key box and the current licence state
        /// (Registered to: …, or Unregistered).
        /// </summary>
        public RegistrationForm()
        {
            Text = Properties.Resources.Registration;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(400, 160);

            var idLabel = new Label { Text = "Computer ID:", Location = new Point(12, 15), AutoSize = true };
            var id = new TextBox { Text = DalviVia.LicenseManager.License.License.ComputerID, ReadOnly = true, Location = new Point(110, 12), Size = new Size(278, 20) };
            var keyLabel = new Label { Text = "Licence key:", Location = new Point(12, 45), AutoSize = true };
            _key = new TextBox { Location = new Point(110, 42), Size = new Size(278, 20) };
            _state = new Label { Location = new Point(12, 75), Size = new Size(376, 40) };
            var register = new Button { Text = "Register", Location = new Point(222, 125), Size = new Size(80, 25) };
            var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(308, 125), Size = new Size(80, 25) };
            register.Click += (s, e) => Register(_key.Text);
            Controls.AddRange(new Control[] { idLabel, id, keyLabel, _key, _state, register, close });
            AcceptButton = register;
            CancelButton = close;

            _state.Text = DalviVia.LicenseManager.License.License.IsRegistered()
                ? string.Format(Properties.Resources.Registered, Environment.UserName)
                : Properties.Resources.Unregistered;
        }

        /// <summary>
        /// The licence state or the last registration answer shown.
        /// </summary>
        public string State
        {
            get { return _state.Text; }
        }

        /// <summary>
        /// Asks the licence service whether this computer is licensed with the key; shows and
        /// returns the answer. An empty key is not sent.
        /// </summary>
        public bool Register(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                _state.Text = "Enter the licence key.";
                return false;
            }

            LicenseAnswer answer = LicenseServer.Check(DalviVia.LicenseManager.License.License.ComputerID, key);
            GlobalLogger.Instance.Info("Registration: the licence service answered registered=" + answer.Registered + ", edition=" + answer.Edition);
            _state.Text = answer.Registered
                ? string.Format(Properties.Resources.Registered, Environment.UserName)
                : "The licence key was not accepted for this computer (" + Properties.Resources.Unregistered + ").";
            return answer.Registered;
        }
    }
}
