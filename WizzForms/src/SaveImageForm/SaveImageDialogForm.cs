using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SELVARIA.MainWorkItemBase;

namespace WizzForms.SaveImageForm
{
    /// <summary>
    /// The E-Seek M280 "save image" dialog: the name of the image file to capture and the reader
    /// (port) the M280 is on. OK gives true when a name was entered.
    /// </summary>
    public class SaveImageDialogForm : Form
    {
        private readonly TextBox _fileName = new TextBox();
        private readonly ComboBox _reader = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Reader[] _readers;

        public SaveImageDialogForm()
        {
            Text = "Save image";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 110);
            TopMost = true;

            _readers = new[] { Reader.MagneticStripeReader, Reader.BarcodeScanner }
                .Where(r => !string.IsNullOrEmpty(r.PortName)).ToArray();

            Controls.Add(new Label { Text = "File name:", Location = new Point(10, 14), AutoSize = true });
            _fileName.SetBounds(90, 10, 260, 22);
            Controls.Add(_fileName);
            Controls.Add(new Label { Text = "Reader:", Location = new Point(10, 44), AutoSize = true });
            _reader.SetBounds(90, 40, 260, 22);
            foreach (var reader in _readers)
                _reader.Items.Add(reader.DisplayName + " (" + reader.PortName + ")");
            if (_reader.Items.Count > 0)
                _reader.SelectedIndex = 0;
            Controls.Add(_reader);

            var ok = new Button { Text = "OK", Location = new Point(190, 75) };
            ok.Click += (s, e) =>
            {
                if (GetFileName().Length > 0)
                    DialogResult = DialogResult.OK;
            };
            var cancel = new Button { Text = "Cancel", Location = new Point(275, 75), DialogResult = DialogResult.Cancel };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Whether there is a reader port to capture on, so the dialog is worth showing.
        /// </summary>
        public bool Status()
        {
            return _readers.Length > 0;
        }

        /// <summary>
        /// Shows the dialog; true when it was confirmed with a file name.
        /// </summary>
        public new bool? ShowDialog()
        {
            var result = base.ShowDialog();
            if (result == DialogResult.OK)
                return true;
            return result == DialogResult.Cancel ? (bool?)false : null;
        }

        /// <summary>
        /// The entered file name without characters a file name cannot hold.
        /// </summary>
        public string GetFileName()
        {
            var name = _fileName.Text.Trim();
            foreach (var c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }))
                name = name.Replace(c.ToString(), string.Empty);
            return name;
        }

        /// <summary>
        /// The chosen reader, or null when there is none.
        /// </summary>
        public Reader GetSelectedReader()
        {
            return _reader.SelectedIndex >= 0 ? _readers[_reader.SelectedIndex] : null;
        }
    }
}
