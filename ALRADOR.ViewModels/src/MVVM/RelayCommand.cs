using System;
using System.Windows.Input;

namespace ALRADOR.MVVM
{
    /// <summary>
    /// A command that runs the given action and can always execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <summary>
        /// Represents a command bound to an action.
        /// </summary>
        /// <param name="execute">the action the command runs</param>
        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
