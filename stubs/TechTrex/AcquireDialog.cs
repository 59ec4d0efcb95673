// Stand-in for DalviVia.TechTrex.AcquireDialog, the TWAIN acquire dialog of the TT Scan800 ("ID Card
// Scanner"), which needs the Windows TWAIN data source manager and the device. The scanned
// document is a text file: the one named by the environment variable TECHTREX_SCAN_FILE is
// scanned as soon as the dialog opens (as a TWAIN acquire starts at once); without it the dialog
// asks for the file. The file's text is delivered through the callback, then the dialog closes.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Utility;

namespace DalviVia.TechTrex
{
    /// <summary>
    /// The scanner's acquire dialog: scans one document and hands its text to the callback.
    /// </summary>
    public class AcquireDialog : Form
    {
        /// <summary>
        /// The environment variable that names the scan file.
        /// </summary>
        public const string ScanFileVariable = "TECHTREX_SCAN_FILE";

        private readonly EventHandler<DataEventArgs<string>> _dataLoaded;
        private readonly TextBox _file = new TextBox();
        private readonly Label _status = new Label();

        public AcquireDialog(EventHandler<DataEventArgs<string>> dataLoaded)
        {
            _dataLoaded = dataLoaded;
            Text = "TT Scan800 - Acquire";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 100);
            MaximizeBox = false;
            MinimizeBox = false;

            Controls.Add(new Label { Text = "Scan file:", Location = new Point(10, 14), AutoSize = true });
            _file.SetBounds(80, 10, 330, 22);
            _file.Text = Environment.GetEnvironmentVariable(ScanFileVariable) ?? string.Empty;
            Controls.Add(_file);
            _status.SetBounds(10, 40, 400, 22);
            Controls.Add(_status);

            var scan = new Button { Text = "Scan", Location = new Point(250, 68) };
            scan.Click += (s, e) => Acquire();
            var cancel = new Button { Text = "Cancel", Location = new Point(335, 68), DialogResult = DialogResult.Cancel };
            Controls.Add(scan);
            Controls.Add(cancel);
            AcceptButton = scan;
            CancelButton = cancel;
        }

        /// <summary>
        /// Chooses the TWAIN source; there is one source, the scan file, so nothing is asked.
        /// </summary>
        public static void SelectSource()
        {
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (File.Exists(_file.Text))
            {
                BeginInvoke(new Action(Acquire));
            }
        }

        /// <summary>
        /// Reads the scan file, delivers its text and closes; a missing file is reported and the
        /// dialog stays open.
        /// </summary>
        private void Acquire()
        {
            if (!File.Exists(_file.Text))
            {
                _status.Text = "No document: the scan file does not exist.";
                return;
            }
            var text = File.ReadAllText(_file.Text);
            DialogResult = DialogResult.OK;
            _dataLoaded?.Invoke(this, new DataEventArgs<string>(text));
            Close();
        }
    }
}
