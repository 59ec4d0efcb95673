using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DalviVia.UI.Utils.Forms
{
    /// <summary>
    /// Dialog that chooses the folder scans are saved to: the path can be typed or browsed for.
    /// OK is accepted only for a folder that exists or can be created and can be written to; the
    /// chosen folder is then in <see cref="CustomPath" />.
    /// </summary>
    public class SelectSaveFolderForm : Form
    {
        private readonly TextBox _pathBox;
        private readonly Button _okButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSaveFolderForm" /> class showing
        /// initialPath.
        /// </summary>
        public SelectSaveFolderForm(string initialPath)
        {
            Text = "Select Save Folder";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 96);

            var label = new Label { Text = "Folder:", Location = new Point(12, 15), AutoSize = true };
            _pathBox = new TextBox { Text = initialPath ?? string.Empty, Location = new Point(64, 12), Width = 316 };
            var browseButton = new Button { Text = "Browse...", Location = new Point(388, 10), Width = 80 };
            _okButton = new Button { Text = "OK", Location = new Point(300, 56), Width = 80 };
            var cancelButton = new Button { Text = "Cancel", Location = new Point(388, 56), Width = 80, DialogResult = DialogResult.Cancel };

            browseButton.Click += OnBrowse;
            _okButton.Click += OnOk;
            _pathBox.TextChanged += (sender, e) => _okButton.Enabled = _pathBox.Text.Trim().Length > 0;
            _okButton.Enabled = _pathBox.Text.Trim().Length > 0;

            Controls.AddRange(new Control[] { label, _pathBox, browseButton, _okButton, cancelButton });
            AcceptButton = _okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Gets the chosen folder once the dialog has ended with OK; null before.
        /// </summary>
        public string CustomPath { get; private set; }

        /// <summary>
        /// Opens the folder browser at the typed folder and takes over the folder picked there.
        /// </summary>
        private void OnBrowse(object sender, EventArgs e)
        {
            using (var browser = new FolderBrowserDialog { ShowNewFolderButton = true })
            {
                if (Directory.Exists(_pathBox.Text.Trim()))
                {
                    browser.SelectedPath = _pathBox.Text.Trim();
                }

                if (browser.ShowDialog(this) == DialogResult.OK)
                {
                    _pathBox.Text = browser.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Ends the dialog with OK when the folder passes <see cref="PathAccessChecker.CheckPath" />,
        /// which creates it when missing and shows the reason when it is not usable.
        /// </summary>
        private void OnOk(object sender, EventArgs e)
        {
            string path = _pathBox.Text.Trim();
            if (!PathAccessChecker.CheckPath(path))
            {
                return;
            }

            CustomPath = path;
            DialogResult = DialogResult.OK;
        }
    }
}
