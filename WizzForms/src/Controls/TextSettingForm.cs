using System;
using System.Drawing;
using System.Windows.Forms;

namespace WizzForms.Controls
{
    /// <summary>
    /// A small dialog that edits one text setting: a caption, a hint, the text box and OK/Cancel.
    /// OK hands the text to the save action and closes.
    /// </summary>
    public class TextSettingForm : Form
    {
        private readonly TextBox _text = new TextBox();
        private readonly Action<string> _save;

        public TextSettingForm(string caption, string hint, string value, Action<string> save)
        {
            _save = save;
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 110);

            Controls.Add(new Label { Text = hint, Location = new Point(10, 10), Size = new Size(400, 30) });
            _text.SetBounds(10, 42, 400, 22);
            _text.Text = value ?? string.Empty;
            Controls.Add(_text);

            var ok = new Button { Text = "OK", Location = new Point(250, 75) };
            ok.Click += (s, e) =>
            {
                _save(_text.Text.Trim());
                DialogResult = DialogResult.OK;
            };
            var cancel = new Button { Text = "Cancel", Location = new Point(335, 75), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
