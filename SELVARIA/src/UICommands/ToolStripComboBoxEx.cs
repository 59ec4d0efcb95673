/*
 * Hosts a ComboBoxCommand in a tool strip and applies the selection only when the box loses focus.
 * CanExecute decides whether the selected item is executed or the previous one comes back. When
 * the command raises Changed, the box reselects the command's DefaultItem and refreshes its text,
 * image, enabled and visible state.
 */
using System.Windows.Forms;

namespace SELVARIA.UICommands
{
    public class ToolStripComboBoxEx : ToolStripComboBox
    {

        private ComboBoxCommand _command;
        /// <summary>
        /// Handed to the command's ChangeState whenever it is assigned.
        /// </summary>
        private object _argument;

        public ComboBoxCommand Command
        {
            get { return _command; }
        }

        public object Argument
        {
            get { return _argument; }
            set
            {
                _argument = value;
                _command.ChangeState(_argument);
            }
        }

        public ToolStripComboBoxEx(UICommand command)
            : this(command, ToolStripItemDisplayStyle.ImageAndText)
        {
        }


        /// <summary>
        /// The last selection that was executed, or the initial default; it is restored when a new
        /// selection is rejected.
        /// </summary>
        private object OldSelectedItem { get; set; }

        public ToolStripComboBoxEx(UICommand command, ToolStripItemDisplayStyle style)
        {
            DisplayStyle = style;
            // Throws InvalidCastException unless the command is a ComboBoxCommand; CreateMenu only
            // passes such commands.
            _command = (ComboBoxCommand)command;
            MergeIndex = command.MergeIndex;
            command.Changed += command_Changed;
            Update();
            // This must follow the _command assignment, because the Argument setter calls
            // ChangeState on it.
            Argument = null;
            Items.AddRange(Command.Items);
            // Items are copied once here; a later change to Command.Items does not reach this box.
            SelectedItem = Command.DefaultItem;
            OldSelectedItem = SelectedItem;
        }

        private void Update()
        {
            Text = _command.Text;
            Image = _command.Image;
            Enabled = _command.Enabled;
            Visible = _command.Visible;
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            // A rejected choice, such as a port already used by the other reader, is reverted so
            // the box shows what is actually in effect.
            if (_command != null && _command.CanExecute(SelectedItem))
            {
                _command.Execute(SelectedItem);
                OldSelectedItem = SelectedItem;
            }
            else
            {
                SelectedItem = OldSelectedItem;
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Also runs after SetDefaultItem, which moves the selection without executing the command.
        /// </summary>
        private void command_Changed(object sender, System.EventArgs e)
        {
            SelectedItem = Command.DefaultItem;
            Update();
        }
    }

}
