using System;

namespace Scout.Infrastructure.Client.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        /// <summary>
        /// Without a can-execute method the command is always available.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod = null)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute()
        {
            return _canExecuteMethod == null || _canExecuteMethod();
        }

        public void Execute()
        {
            _executeMethod();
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
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute(T parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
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
