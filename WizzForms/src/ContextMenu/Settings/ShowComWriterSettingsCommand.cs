/*
 * Shows a form prefilled from ComWriterSettings.Default for the serial line and the output layout.
 * Nothing is written on Cancel. On OK every field is copied back and saved in one Save call.
 */
using System.Windows.Forms;
using SELVARIA.UICommands;
using WizzForms.ComWriter;
using WizzForms.Views;

namespace WizzForms.ContextMenu.Settings
{
    /// <summary>
    /// Edits the COM writer's settings: port, baud rate, data bits, parity, stop bits, the fields
    /// written, their delimiter, the line ending and the date format.
    /// </summary>
    class ShowComWriterSettingsCommand : UICommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public ShowComWriterSettingsCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "COM port settings...";
        }

        public override void Execute(object argument)
        {
            var cfg = ComWriterSettings.Default;
            using (var dialog = new SettingsDialog(_text))
            {
                // The port box can be edited, so a port that is not attached now can still be
                // typed. Attached ports are only offered as choices.
                var port = dialog.AddField("Port:", new ComboBox { Text = cfg.PortName });
                port.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
                // A stored rate below 110 is shown as 110, so the control accepts it.
                var baud = dialog.AddField("Baud rate:", new NumericUpDown { Minimum = 110, Maximum = 921600, Value = System.Math.Max(110, cfg.BaudRate) });
                // Clamped to 5..8; for example, a stored 0 is shown as 5 and is saved as 5 on OK.
                var dataBits = dialog.AddField("Data bits:", new NumericUpDown { Minimum = 5, Maximum = 8, Value = System.Math.Max(5, System.Math.Min(8, cfg.DataBits)) });
                var parity = dialog.AddField("Parity:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                parity.Items.AddRange(System.Enum.GetNames(typeof(System.IO.Ports.Parity)));
                // If the stored name is not one of the Parity enum names, nothing gets selected.
                parity.SelectedItem = cfg.Parity;
                var stopBits = dialog.AddField("Stop bits:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                stopBits.Items.AddRange(System.Enum.GetNames(typeof(System.IO.Ports.StopBits)));
                stopBits.SelectedItem = cfg.StopBits;
                var fields = dialog.AddField("Fields:", new TextBox { Text = cfg.Fields });
                var delimiter = dialog.AddField("Delimiter:", new TextBox { Text = cfg.Delimiter });
                var lineEnding = dialog.AddField("Line ending:", new TextBox { Text = cfg.LineEnding });
                var dateFormat = dialog.AddField("Date format:", new TextBox { Text = cfg.DateFormat });
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                cfg.PortName = port.Text;
                cfg.BaudRate = (int)baud.Value;
                cfg.DataBits = (int)dataBits.Value;
                // When nothing is selected, the `??` keeps the old stored text instead of saving
                // null.
                cfg.Parity = parity.SelectedItem as string ?? cfg.Parity;
                cfg.StopBits = stopBits.SelectedItem as string ?? cfg.StopBits;
                // Fields, delimiter, line ending and date format are saved exactly as typed,
                // without checks.
                cfg.Fields = fields.Text;
                cfg.Delimiter = delimiter.Text;
                cfg.LineEnding = lineEnding.Text;
                cfg.DateFormat = dateFormat.Text;
                cfg.Save();
            }
        }
    }
}
