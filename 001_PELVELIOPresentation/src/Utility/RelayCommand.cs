/*
 * A command that runs the delegate it is given.
 */
using System;
using System.Windows.Input;

namespace PELVELIO.Presentation.Utility
{
    /// <summary>
    /// Always executable: CanExecute returns true for any parameter.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Adding or removing handlers does nothing, because the command's state never changes.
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

        public void Execute(object parameter)
        {
            // Passes the command parameter straight to the given delegate.
            _execute(parameter);
        }
    }
}
