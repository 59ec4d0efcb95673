using System.Windows.Forms;
using SELVARIA.UICommands;
using WizzForms.Views;

namespace WizzForms.ContextMenu.Security
{
    /// <summary>
    /// Sets the password that guards the settings: the old password must match; the new one is
    /// typed twice.
    /// </summary>
    class EditPasswordCommand : UICommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public EditPasswordCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = Properties.Resources.SetPassword;
        }

        public override void Execute(object argument)
        {
            using (var dialog = new SettingsDialog(_text))
            {
                var old = PasswordCheck.IsSet ? dialog.AddField("Old password:", new TextBox { UseSystemPasswordChar = true }) : null;
                var first = dialog.AddField("New password:", new TextBox { UseSystemPasswordChar = true });
                var second = dialog.AddField("Confirm password:", new TextBox { UseSystemPasswordChar = true });
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                if (old != null && !PasswordCheck.Matches(old.Text))
                {
                    MessageBox.Show("The old password is wrong.", _text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (first.Text != second.Text)
                {
                    MessageBox.Show("The passwords do not match.", _text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                PasswordCheck.Set(first.Text);
            }
        }
    }
}
