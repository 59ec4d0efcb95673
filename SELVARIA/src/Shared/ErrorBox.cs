using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.Shared
{
    /// <summary>
    /// The error dialog: the message, and the technical details in a box that the Details button
    /// shows or hides. When the details should go to the developers, the dialog asks the user to
    /// send them to support and lets them be copied.
    /// </summary>
    public class ErrorBox : Form
    {
        private readonly TextBox _details;

        public ErrorBox(string message, string details, bool showDetails, bool sendToDevelopers)
        {
            Text = "Error";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 140);

            var text = new Label { Text = message, Location = new Point(12, 12), Size = new Size(456, 70), AutoEllipsis = true };
            if (sendToDevelopers)
            {
                text.Text += "\r\n\r\nPlease copy the details and send them to support.";
            }

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(393, 100), Size = new Size(75, 25) };
            var toggle = new Button { Text = "Details", Location = new Point(12, 100), Size = new Size(75, 25) };
            _details = new TextBox
            {
                Text = details,
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Both,
                Location = new Point(12, 136),
                Size = new Size(456, 220),
                Visible = false
            };
            toggle.Click += (s, e) => ShowDetails(!_details.Visible);

            Controls.AddRange(new Control[] { text, ok, toggle, _details });
            AcceptButton = ok;
            ShowDetails(showDetails);
        }

        private void ShowDetails(bool visible)
        {
            _details.Visible = visible;
            ClientSize = new Size(480, visible ? 368 : 140);
        }
    }
}
