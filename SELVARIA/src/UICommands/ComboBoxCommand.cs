using System.Windows.Forms;

namespace SELVARIA.UICommands
{
    /// <summary>
    /// A command shown as a combo box in the menu (ToolStripComboBoxEx): its choices, the one
    /// selected at first, and a check of each choice before it is executed. The choices hide the
    /// sub-command collection of UICommand, which a combo box does not have.
    /// </summary>
    public class ComboBoxCommand : UICommand
    {
        /// <summary>
        /// The choices of the combo box, in their order; the box shows each one's ToString().
        /// </summary>
        public new object[] Items { get; set; } = new object[0];

        /// <summary>
        /// The choice selected when the box is built, and again each time the command raises
        /// Changed (SetDefaultItem in SerialPortsComboBoxCommand).
        /// </summary>
        public object DefaultItem { get; set; }

        /// <summary>
        /// The width of the box in pixels.
        /// </summary>
        public virtual int Width
        {
            get { return 120; }
        }

        /// <summary>
        /// The style of the box: an editable drop-down unless a subclass says otherwise.
        /// </summary>
        public virtual ComboBoxStyle DropDownStyle
        {
            get { return ComboBoxStyle.DropDown; }
        }

        /// <summary>
        /// Whether the choice may be executed; when not, the box goes back to its previous
        /// choice. Every choice is accepted unless a subclass checks it.
        /// </summary>
        public virtual bool CanExecute(object argument)
        {
            return true;
        }
    }
}
