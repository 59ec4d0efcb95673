/*
 * Builds a fixed-size dialog of five labelled combo boxes and converts between their contents and
 * a SerialPortSettings. Baud rate and data bits are held as ints. Parity, stop bits and handshake
 * are held as enum names: the Settings setter selects the name string and the getter parses it
 * back with Enum.Parse. Only the baud box accepts typed text, so the OK click handler checks it
 * before the dialog may close.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using SELVARIA.Shared;

namespace SELVARIA.MainWorkItemBase
{
    /// <summary>
    /// The port settings dialog of a serial reader (WorkItemBase.ConfugureReader): baud rate, data
    /// bits, parity, stop bits and handshake. Settings fills the fields and reads them back; OK
    /// closes with DialogResult.OK, Cancel or the close box with DialogResult.Cancel.
    /// </summary>
    public class SerialPortConfigurationForm : Form
    {
        /// <summary>
        /// Boxed ints in object arrays, so AddRange takes them directly and the getter can unbox
        /// the selected data bits with an (int) cast.
        /// </summary>
        private static readonly object[] BaudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        private static readonly object[] DataBitsValues = { 5, 6, 7, 8 };

        /// <summary>
        /// Only this box is editable (DropDown), so a rate that is not in the list can be typed.
        /// The other boxes accept listed items only.
        /// </summary>
        private readonly ComboBox _baudRate = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
        private readonly ComboBox _dataBits = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _parity = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _stopBits = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _handshake = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public SerialPortConfigurationForm()
        {
            Text = "Serial Port Settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(280, 210);

            _baudRate.Items.AddRange(BaudRates);
            _dataBits.Items.AddRange(DataBitsValues);
            // Each enum is listed by its names, the same strings the Settings property selects and
            // parses.
            _parity.Items.AddRange(Array.ConvertAll(Enum.GetNames(typeof(Parity)), n => (object)n));
            _stopBits.Items.AddRange(Array.ConvertAll(Enum.GetNames(typeof(StopBits)), n => (object)n));
            _handshake.Items.AddRange(Array.ConvertAll(Enum.GetNames(typeof(Handshake)), n => (object)n));

            AddRow(0, "Baud rate:", _baudRate);
            AddRow(1, "Data bits:", _dataBits);
            AddRow(2, "Parity:", _parity);
            AddRow(3, "Stop bits:", _stopBits);
            AddRow(4, "Handshake:", _handshake);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(112, 175), Size = new Size(75, 25) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(193, 175), Size = new Size(75, 25) };
            ok.Click += (s, e) =>
            {
                // A baud rate that is not a positive number keeps the dialog open.
                int baud;
                // TryParse fails on empty text, non-digit text or a value beyond int range. A
                // value of "0" or "-5" parses but fails the second test.
                if (!int.TryParse(_baudRate.Text, out baud) || baud <= 0)
                {
                    MessageBox.Show(this, "The baud rate must be a positive number.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The button has already set the form's DialogResult to OK before Click runs.
                    // Setting None here overrides that and keeps the dialog open.
                    DialogResult = DialogResult.None;
                }
            };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter goes through the OK button and so through the baud check. Esc closes the
            // dialog as Cancel.
            AcceptButton = ok;
            CancelButton = cancel;

            // Assigned after the items are added, because selecting an item needs it to be in the
            // list already. This also gives the getter a selection in every box.
            Settings = new SerialPortSettings(9600, 8, Parity.None, StopBits.One, Handshake.None);
        }

        /// <summary>
        /// The settings shown in the fields; reading it builds new settings from the fields.
        /// </summary>
        public SerialPortSettings Settings
        {
            get
            {
                int baud;
                // When the text is not a number, baud stays 0. After a close by OK the click
                // handler has ruled that out.
                int.TryParse(_baudRate.Text, out baud);
                return new SerialPortSettings(
                    baud,
                    (int)_dataBits.SelectedItem,
                    (Parity)Enum.Parse(typeof(Parity), (string)_parity.SelectedItem),
                    (StopBits)Enum.Parse(typeof(StopBits), (string)_stopBits.SelectedItem),
                    (Handshake)Enum.Parse(typeof(Handshake), (string)_handshake.SelectedItem));
            }
            set
            {
                _baudRate.Text = value.BaudRate.ToString();
                // Data bits outside 5-8 are added, so the stored value is shown as it is.
                if (!_dataBits.Items.Contains(value.DataBits))
                {
                    _dataBits.Items.Add(value.DataBits);
                }
                _dataBits.SelectedItem = value.DataBits;
                // ToString gives the enum name, for example "None" for Parity.None, which matches
                // the string added to the list.
                _parity.SelectedItem = value.Parity.ToString();
                _stopBits.SelectedItem = value.StopBits.ToString();
                _handshake.SelectedItem = value.Handshake.ToString();
            }
        }

        private void AddRow(int row, string label, ComboBox box)
        {
            // For example, row 4 gives top 136, and its 21-pixel box ends at 157, above the
            // buttons at 175. The label sits 3 pixels lower so its text lines up with the box
            // text.
            int top = 12 + row * 31;
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), Size = new Size(90, 20) });
            box.Location = new Point(110, top);
            box.Size = new Size(158, 21);
            Controls.Add(box);
        }
    }
}
