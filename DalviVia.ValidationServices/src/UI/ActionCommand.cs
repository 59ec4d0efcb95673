using System;
using System.Windows.Input;

namespace DalviVia.UI
{
    /// <summary>
    /// A command that runs an action; it can always run.
    /// </summary>
    public class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// Never raised: the command can always run.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Runs the action (nothing when there is none); the parameter is not used.
        /// </summary>
        public void Execute(object parameter)
        {
            _action?.Invoke();
        }
    }
}
