using System;

namespace Scout.Infrastructure.Client.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Without a can-execute method the command is always available.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute()
        {
            _execute();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return CanExecute();
        }

        protected override void ExecuteCore(object parameter)
        {
            Execute();
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return CanExecute(Convert(parameter));
        }

        protected override void ExecuteCore(object parameter)
        {
            Execute(Convert(parameter));
        }

        /// <summary>
        /// A binding may pass null or a value of another type (e.g. a string from XAML); those
        /// become default(T) rather than an invalid cast.
        /// </summary>
        private static T Convert(object parameter)
        {
            return parameter is T value ? value : default(T);
        }
    }
}
