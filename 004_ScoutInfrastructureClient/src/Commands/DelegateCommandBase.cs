using System;
using System.Windows;
using System.Windows.Input;

namespace Scout.Infrastructure.Client.Commands
{
    /// <summary>
    /// Shared part of the delegate commands. View models raise CanExecuteChanged when the state a
    /// command depends on changes; WPF's own re-query (after input and focus changes) is passed
    /// on as well, for state no view model reports.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private EventHandler _canExecuteChanged;

        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                _canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Buttons listen on the UI thread, so a call from a background callback is passed there.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(RaiseCanExecuteChanged));
                return;
            }

            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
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
