using System.Drawing;
using System.Windows.Forms;

namespace WizzForms.Views
{
    /// <summary>
    /// A small settings dialog: labelled fields one under another, with OK and Cancel.
    /// </summary>
    internal class SettingsDialog : Form
    {
        private int _top = 12;
        private readonly Button _ok;
        private readonly Button _cancel;

        /// <summary>
        /// Builds the empty dialog with its caption.
        /// </summary>
        public SettingsDialog(string caption)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 25) };
            _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 25) };
            Controls.Add(_ok);
            Controls.Add(_cancel);
            AcceptButton = _ok;
            CancelButton = _cancel;
            Layout();
        }

        /// <summary>
        /// Adds a labelled field and returns it.
        /// </summary>
        public T AddField<T>(string label, T field) where T : Control
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, _top + 3), Size = new Size(130, 20) });
            field.Location = new Point(145, _top);
            field.Width = 220;
            Controls.Add(field);
            _top += 30;
            Layout();
            return field;
        }

        private new void Layout()
        {
            ClientSize = new Size(380, _top + 40);
            _ok.Location = new Point(209, _top + 5);
            _cancel.Location = new Point(290, _top + 5);
        }
    }
}
