using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Scout.Infrastructure.Client
{
    /// <summary>
    /// Base of every view model: property change notification, validation state for
    /// IDataErrorInfo bindings, and the busy/changed flags that dialogs and wizard pages watch.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Fields

        private bool _isValid = true;
        private bool _isBusy;
        private bool _isChanged;
        private string _validationText;

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler IsValidChanged;

        public event EventHandler ValidationTextChanged;

        public event EventHandler IsBusyChanged;

        /// <summary>
        /// Raised each time IsChanged is set to true, so listeners hear every edit, not only the
        /// first.
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region State

        public virtual bool IsValid
        {
            get { return _isValid; }
            protected set
            {
                if (_isValid == value)
                {
                    return;
                }

                _isValid = value;
                RaisePropertyChanged(nameof(IsValid));
                RaiseIsValidChanged();
            }
        }

        public virtual string ValidationText
        {
            get { return _validationText; }
            protected set
            {
                if (_validationText == value)
                {
                    return;
                }

                _validationText = value;
                RaisePropertyChanged(nameof(ValidationText));
                ValidationTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
                IsBusyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsChanged
        {
            get { return _isChanged; }
            set
            {
                var wasChanged = _isChanged;
                _isChanged = value;

                if (wasChanged != value)
                {
                    RaisePropertyChanged(nameof(IsChanged));
                }

                if (value)
                {
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Null or empty means the property is valid; derived view models return their message.
        /// </summary>
        public virtual string this[string columnName] => null;

        public virtual string Error => ValidationText;

        #endregion

        #region Notification

        public void RaiseIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Without a name, the calling property's name is used.
        /// </summary>
        public virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(GetPropertyName(propertyExpression));
        }

        /// <summary>
        /// An empty name tells WPF bindings that every property changed.
        /// </summary>
        public void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// The name of the member in an expression such as <c>() => Name</c>.
        /// </summary>
        protected static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return NotifyTokens.MemberName(propertyExpression);
        }

        #endregion
    }
}
