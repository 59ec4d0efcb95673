using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Ends the program: terminates the root work item, whose OnTerminated closes the readers and
    /// forms and ends the tray shell's message loop.
    /// </summary>
    class ExitCommand : UICommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public ExitCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "E&xit";
        }

        public override void Execute(object argument)
        {
            _wi.Terminate();
        }
    }
}
