/*
 * Builds a fixed, always-on-top yes/no dialog around a question, where any way of closing it other
 * than Yes ends with the result No.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.MainWorkItemBase.ComPort
{
    /// <summary>
    /// Asks whether a newly found E-Seek device should be used (SerialPortsComboBoxCommand): the
    /// question, then Yes (DialogResult.Yes) or No (DialogResult.No, also for the close box).
    /// </summary>
    public class AddEssekDeviceDlg : Form
    {
        public AddEssekDeviceDlg(string question)
        {
            Text = "E-Seek device found";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            ClientSize = new Size(420, 130);

            var text = new Label { Text = question, Location = new Point(12, 12), Size = new Size(396, 70) };
            var yes = new Button { Text = "Yes", DialogResult = DialogResult.Yes, Location = new Point(252, 95), Size = new Size(75, 25) };
            var no = new Button { Text = "No", DialogResult = DialogResult.No, Location = new Point(333, 95), Size = new Size(75, 25) };
            Controls.AddRange(new Control[] { text, yes, no });
            // Enter answers Yes and Esc answers No, because each key presses the button whose
            // DialogResult closes the form.
            AcceptButton = yes;
            CancelButton = no;
            FormClosing += (s, e) =>
            {
                // The close box or Alt+F4 leaves DialogResult as Cancel, so it is turned into No
                // and callers only ever see Yes or No.
                if (DialogResult != DialogResult.Yes)
                {
                    DialogResult = DialogResult.No;
                }
            };
        }
    }
}
