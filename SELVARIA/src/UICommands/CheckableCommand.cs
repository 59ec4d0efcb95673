namespace SELVARIA.UICommands
{
    /// <summary>
    /// A command shown as a check item: ToolStripMenuItemEx shows its Checked state and draws the
    /// check box. Each subclass sets Checked from its setting and flips it in Execute.
    /// </summary>
    public class CheckableCommand : UICommand
    {
        /// <summary>
        /// A command without text and not checked; the subclass sets both.
        /// </summary>
        public CheckableCommand()
        {
        }
    }
}
