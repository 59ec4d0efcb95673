/*
 * Builds the warning dialog entirely in code: a two-column, two-row table puts the warning icon
 * left of the message and the OK button under the message, and the auto-sized form wraps around
 * that table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageProcessing
{
    /// <summary>
    /// A modal warning box with the given text and title and an OK button, kept above other
    /// windows (the program lives in the tray). ShowDialog does not dispose it.
    /// </summary>
    public class CustomMessageBox : Form
    {
        public CustomMessageBox(string text, string title)
        {
            Text = title ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            // With GrowAndShrink the form's size follows the table, so the box fits the message
            // length.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            var icon = new PictureBox
            {
                Image = SystemIcons.Warning.ToBitmap(),
                SizeMode = PictureBoxSizeMode.AutoSize,
                Margin = new Padding(0, 0, 12, 0)
            };
            // A maximum width of 480 with height 0 wraps long text at 480 pixels and lets the
            // label grow downward without limit.
            var message = new Label
            {
                Text = text ?? string.Empty,
                AutoSize = true,
                MaximumSize = new Size(480, 0),
                Margin = new Padding(0, 4, 0, 12)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };

            var layout = new TableLayoutPanel { ColumnCount = 2, RowCount = 2, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            layout.Controls.Add(icon, 0, 0);
            layout.Controls.Add(message, 1, 0);
            layout.Controls.Add(ok, 1, 1);
            Controls.Add(layout);

            // Enter and Escape both press OK, so the dialog always returns DialogResult.OK.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
