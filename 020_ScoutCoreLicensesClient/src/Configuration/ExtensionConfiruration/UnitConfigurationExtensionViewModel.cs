/*
 * Holds one extension's row state for the extensions license editor: its id, name, whether it is
 * checked or editable, and whether it needs unit or employee licensing. Every setter stores the
 * value and raises PropertyChanged under the property's own name, even when the value is
 * unchanged, while the constructor fills the fields directly and raises nothing.
 */
using System;
using Scout.Infrastructure.Client;

namespace Scout.CoreLicenses.Client.Configuration.ExtensionConfiruration
{
    public class UnitConfigurationExtensionViewModel : ViewModelBase
    {
        private Guid _extensionId;
        private string _extensionName;
        private bool _isChecked;
        private bool _isEnabled;
        private bool _requiresUnitLicensing;
        private bool _requiresEmployeeLicensing;

        public UnitConfigurationExtensionViewModel(Guid extensionId, string extensionName, bool isChecked, bool isEnabled, bool requiresUnitLicensing, bool requiresEmployeeLicensing)
        {
            _extensionId = extensionId;
            _extensionName = extensionName;
            _isChecked = isChecked;
            _isEnabled = isEnabled;
            _requiresUnitLicensing = requiresUnitLicensing;
            _requiresEmployeeLicensing = requiresEmployeeLicensing;
        }

        public Guid ExtensionId
        {
            get { return _extensionId; }
            set
            {
                _extensionId = value;
                RaisePropertyChanged("ExtensionId");
            }
        }

        public string ExtensionName
        {
            get { return _extensionName; }
            set
            {
                _extensionName = value;
                RaisePropertyChanged("ExtensionName");
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // The parent view model recomputes its licensing flags only when it sees the
                // "IsChecked" name, so this notification string must match that check.
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Changing this raises a notification, but the parent recomputes its flags only on
        /// IsChecked, so a new value takes effect at the next check change or when Extensions is
        /// replaced.
        /// </summary>
        public bool RequiresUnitLicensing
        {
            get { return _requiresUnitLicensing; }
            set
            {
                _requiresUnitLicensing = value;
                RaisePropertyChanged("RequiresUnitLicensing");
            }
        }

        public bool RequiresEmployeeLicensing
        {
            get { return _requiresEmployeeLicensing; }
            set
            {
                _requiresEmployeeLicensing = value;
                RaisePropertyChanged("RequiresEmployeeLicensing");
            }
        }
    }
}
