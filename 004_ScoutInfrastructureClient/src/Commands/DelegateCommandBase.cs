using System;
using System.Windows.Input;

namespace Scout.Infrastructure.Client.Commands
{
    /// <summary>
    /// Shared part of the delegate commands: CanExecuteChanged is raised only when a view model
    /// asks for it, so buttons are re-queried exactly when the state they depend on changes.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecuteCore(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            if (CanExecuteCore(parameter))
            {
                ExecuteCore(parameter);
            }
        }

        protected abstract bool CanExecuteCore(object parameter);

        protected abstract void ExecuteCore(object parameter);
    }
}
