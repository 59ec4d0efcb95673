/*
 * Lets the user edit the normal template by typing or with one button per word, and shows a live
 * sample name. Each text change renders the template through FileNameTokens.Render with fixed
 * sample values, but the station name is the real FileNameFormatter.NameStation. The setting is
 * written only when the dialog closes with OK. Cancel, the close box or Clear alone leave the
 * stored template unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalviVia.Utils.Saving.NormalFormat
{
    /// <summary>
    /// Builds the normal file-name template (AssemblyUtilsSettings.TemplateFileName) from its
    /// words: a word button adds the word (after a "_" when the template is not empty), the preview
    /// shows a name made with sample values, and OK saves the template (empty: the default).
    /// </summary>
    public class ConstructorNameFiles : Form
    {
        private readonly TextBox _template;
        private readonly Label _preview;

        /// <summary>
        /// Builds the form with the current template.
        /// </summary>
        public ConstructorNameFiles()
        {
            Text = "Template File Name";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 190);

            _template = new TextBox { Location = new Point(12, 12), Size = new Size(456, 20), Text = AssemblyUtilsSettings.Default.TemplateFileName };
            _preview = new Label { Location = new Point(12, 120), Size = new Size(456, 30) };
            Controls.Add(_template);
            Controls.Add(_preview);

            string[] words =
            {
                FileNameTokens.LastName, FileNameTokens.FirstName, FileNameTokens.Number, FileNameTokens.Time,
                FileNameTokens.TimeAMPM, FileNameTokens.NameStation, FileNameTokens.ScanCount,
                FileNameTokens.StartWithImageType, FileNameTokens.EndWithImageType
            };
            for (int i = 0; i < words.Length; i++)
            {
                // Copied to a local so each click handler keeps its own word; a lambda capturing i
                // would see the value left after the loop.
                string word = words[i];
                // Five buttons per row, 92 pixels apart: the ninth word, i = 8, lands at x 12 + 3
                // × 92 = 288, y 42 + 32 = 74.
                var button = new Button { Text = word, Location = new Point(12 + (i % 5) * 92, 42 + (i / 5) * 32), Size = new Size(88, 26) };
                button.Click += (s, e) => AddWord(word);
                Controls.Add(button);
            }

            var clear = new Button { Text = "Clear", Location = new Point(12, 155), Size = new Size(75, 25) };
            clear.Click += (s, e) => _template.Text = string.Empty;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(312, 155), Size = new Size(75, 25) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(393, 155), Size = new Size(75, 25) };
            Controls.Add(clear);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            _template.TextChanged += (s, e) => UpdatePreview();
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                {
                    // Trimmed, so a template of only spaces is stored as empty, which the template
                    // builders read as the default.
                    AssemblyUtilsSettings.Default.TemplateFileName = _template.Text.Trim();
                    AssemblyUtilsSettings.Default.Save();
                }
            };
            // The initial Text was set before the TextChanged handler was attached, so the first
            // preview is drawn here.
            UpdatePreview();
        }

        /// <summary>
        /// Adds a word at the end of the template.
        /// </summary>
        public void AddWord(string word)
        {
            // For example "LastName" plus Time gives "LastName_Time"; a text of only spaces counts
            // as not empty and still gets the "_".
            _template.Text = string.IsNullOrEmpty(_template.Text) ? word : _template.Text + "_" + word;
        }

        private void UpdatePreview()
        {
            // An empty or blank box previews the same default that the template builders use when
            // the stored template is empty.
            string template = string.IsNullOrWhiteSpace(_template.Text) ? FileNameTokens.DefaultTemplate : _template.Text;
            DateTime now = DateTime.Now;
            string sample = FileNameTokens.Render(template, word =>
            {
                switch (word)
                {
                    case FileNameTokens.FirstName: return "John";
                    case FileNameTokens.LastName: return "Smith";
                    case FileNameTokens.Number: return "D1234567";
                    case FileNameTokens.NameStation: return FileNameTokens.Clean(FileNameFormatter.NameStation);
                    case FileNameTokens.ScanCount: return "1";
                    case FileNameTokens.Time: return FileNameTokens.Stamp(now);
                    case FileNameTokens.TimeAMPM: return FileNameTokens.StampAmPm(now);
                    // StartWithImageType and EndWithImageType show the sample image type "Front".
                    default: return "Front";
                }
            });
            _preview.Text = "Example: " + sample + ".jpg";
        }
    }
}
