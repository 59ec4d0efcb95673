using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The profile choice shown for every scan when "Pass Through: Choose a profile" is on: the
    /// profiles of the keystrokes folder, the active one selected. OK (or a double click) makes the
    /// chosen one active and closes with DialogResult.OK.
    /// </summary>
    internal class SelectProfileForm : Form
    {
        private readonly ListBox _profileList;

        public SelectProfileForm()
        {
            Text = "Choose a profile";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 300);

            _profileList = new ListBox
            {
                Name = "profileList",
                Location = new Point(12, 12),
                Size = new Size(276, 236),
                IntegralHeight = false,
                FormattingEnabled = true
            };
            _profileList.Format += (s, e) => e.Value = Path.GetFileNameWithoutExtension((string)e.ListItem);
            _profileList.DoubleClick += (s, e) => Choose();

            string active = ApplicationSettings.Default.KeystrokesFileName;
            foreach (string profile in ProfilesWatcher.Instance.Profiles)
            {
                _profileList.Items.Add(profile);
            }
            _profileList.SelectedItem = _profileList.Items.Cast<string>()
                .FirstOrDefault(p => string.Equals(p, active, StringComparison.OrdinalIgnoreCase));

            var ok = new Button { Name = "okButton", Text = "OK", Location = new Point(132, 260), Width = 75 };
            ok.Click += (s, e) => Choose();
            var cancel = new Button { Name = "cancelButton", Text = "Cancel", Location = new Point(213, 260), Width = 75, DialogResult = DialogResult.Cancel };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { _profileList, ok, cancel });
        }

        private void Choose()
        {
            var profile = _profileList.SelectedItem as string;
            if (profile == null)
            {
                return;
            }

            ApplicationSettings settings = ApplicationSettings.Default;
            if (profile != settings.KeystrokesFileName)
            {
                settings.KeystrokesFileName = profile;
                settings.Save();
            }
            DialogResult = DialogResult.OK;
        }
    }
}
