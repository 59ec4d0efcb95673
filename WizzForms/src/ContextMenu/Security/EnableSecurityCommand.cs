using System.Windows.Forms;
using SELVARIA.UICommands;
using WizzForms.Views;

namespace WizzForms.ContextMenu.Security
{
    /// <summary>
    /// Toggles the security (ApplicationSettings.EnableSecurity): while it is on, the tray menu's
    /// top-level items other than security, About, Help and Exit are disabled. Turning it on needs
    /// a password to be set; turning it off asks for it.
    /// </summary>
    class EnableSecurityCommand : CheckableCommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public EnableSecurityCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = Properties.Resources.EnableSecurity;
            Checked = ApplicationSettings.Default.EnableSecurity;
        }

        public override void Execute(object argument)
        {
            var cfg = ApplicationSettings.Default;
            if (!cfg.EnableSecurity && !PasswordCheck.IsSet)
            {
                MessageBox.Show("Set a password first (" + Properties.Resources.SetPassword + ").", _text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (cfg.EnableSecurity)
            {
                using (var dialog = new SettingsDialog(_text))
                {
                    var password = dialog.AddField("Password:", new TextBox { UseSystemPasswordChar = true });
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    if (!PasswordCheck.Matches(password.Text))
                    {
                        MessageBox.Show("The password is wrong.", _text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }

            cfg.EnableSecurity = !cfg.EnableSecurity;
            Checked = cfg.EnableSecurity;
            cfg.Save();
            LockMenu();
        }

        /// <summary>
        /// Locks or unlocks the tray menu's items to match the setting.
        /// </summary>
        private void LockMenu()
        {
            ((WorkItem)_wi).LockContextMenu();
        }
    }
}
