using System.Drawing;
using System.Windows.Forms;

namespace WizzForms.Controls
{
    /// <summary>
    /// A modal notice (the age violation warning): its message and an OK button, on top of other
    /// windows.
    /// </summary>
    public class InformationForm : Form
    {
        private readonly Label _message = new Label { Location = new Point(10, 10), Size = new Size(380, 70) };

        public InformationForm()
        {
            Text = "Information";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            ClientSize = new Size(400, 120);
            Controls.Add(_message);
            var ok = new Button { Text = "OK", Location = new Point(315, 85), DialogResult = DialogResult.OK };
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public string Message
        {
            get { return _message.Text; }
            set { _message.Text = value; }
        }
    }
}
