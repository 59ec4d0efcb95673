/*
 * Turns a UICommand tree into tool strip items by walking Items recursively: the shared Separator
 * becomes a separator line, combo box commands become ToolStripComboBoxEx, and any other command
 * becomes a menu item with its subcommands as children. Each menu item follows its command's
 * Changed event to refresh text, image, state and shortcut. A click runs the command with the
 * item's current Argument. Checkable commands get an extra square painted over the item.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.UICommands
{
    public class ToolStripMenuItemEx : ToolStripMenuItem
    {

        private UICommand _command;
        private object _argument;

        public static ToolStripItem CreateMenu(UICommand command)
        {
            // The separator is matched by reference, so only the shared UICommand.Separator
            // instance becomes a line.
            if (ReferenceEquals(command, UICommand.Separator))
            {
                return new ToolStripSeparator();
            }
            if (command is ComboBoxCommand)
            {
                var box = new ToolStripComboBoxEx(command);
                box.Size = new System.Drawing.Size((command as ComboBoxCommand).Width, box.Height);
                box.DropDownStyle = (command as ComboBoxCommand).DropDownStyle;
                return box;
            }
            var item = new ToolStripMenuItemEx(command);

            // Cancelling a close caused by an item click keeps the dropdown open, so several
            // entries, such as checkable toggles, can be used in a row.
            item.DropDown.Closing += (o, t) =>
            {
                if (t.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
                {
                    t.Cancel = true;
                }
            };
            // Recurses without a depth limit; a command that contains itself would not end.
            foreach (UICommand subcommand in command.Items)
            {
                item.DropDownItems.Add(CreateMenu(subcommand));
            }
            return item;
        }


        public UICommand Command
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


        public ToolStripMenuItemEx(UICommand command)
            : this(command, ToolStripItemDisplayStyle.ImageAndText)
        {
        }

        public ToolStripMenuItemEx(UICommand command, ToolStripItemDisplayStyle style)
        {
            DisplayStyle = style;
            _command = command;
            MergeIndex = command.MergeIndex;
            command.Changed += command_Changed;
            Update();
            // Runs after _command is set, since the setter calls ChangeState on it.
            Argument = null;			
		}



        private void Update()
        {
            Text = _command.Text;
            Image = _command.Image;
            Enabled = _command.Enabled;
            Visible = _command.Visible;
            Checked = _command.Checked;
            // Read through the CheckableCommand type as well, so that type's view of Checked
            // decides the check mark.
            if (_command is CheckableCommand)
            {
                Checked = (_command as CheckableCommand).Checked;
            }
            // Keys.None is not a valid shortcut, so commands without one leave ShortcutKeys at its
            // earlier value.
            if (ToolStripManager.IsValidShortcut(_command.Shortcut))
            {
                ShortcutKeys = _command.Shortcut;
            }
        }

        protected override void OnClick(System.EventArgs e)
        {
            // The command runs before the base click handling, which raises the Click event.
            _command.Execute(_argument);
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The box sits 3 px from the left and 1 px from the top, with sides one pixel shorter
            // than the content height: at 22 px that is a 21 by 21 square at (3,1). The fill uses
            // the same color at alpha 60 out of 255.
            if (_command != null && _command is CheckableCommand)
            {
                Color color = (Enabled) ? SystemColors.Highlight : Color.DarkGray;
                e.Graphics.DrawRectangle(new Pen(color), new System.Drawing.Rectangle(3, 1, ContentRectangle.Height - 1, ContentRectangle.Height - 1));
                e.Graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(60, color)), new System.Drawing.Rectangle(3, 1, ContentRectangle.Height - 1, ContentRectangle.Height - 1));
            }

        }

        private void command_Changed(object sender, System.EventArgs e)
        {
            Update();
        }
    }

}
