/*
 * Holds one extension's id, display name, checked state and enabled state for binding in the
 * terminals configuration UI. Each setter stores the value and then raises a change notification
 * through ViewModelBase, with the property name taken from Strings.Lookup.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
namespace Scout.CoreLicenses.Client.Configuration.TerminalsConfiguration
{
    public class TerminalsConfigurationExtensionViewModel : ViewModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalsConfigurationExtensionViewModel(Guid extensionId, string extensionName, bool isChecked, bool isEnabled)
        {
            // Fields are assigned directly rather than through the properties, so constructing an
            // instance raises no change notifications.
            _extensionId = extensionId;
            _extensionName = extensionName;
            _isChecked = isChecked;
            _isEnabled = isEnabled;
        }

        private Guid _extensionId;
        public Guid ExtensionId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _extensionId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // No equality check is made, so assigning the same value still raises a
                // notification.
                _extensionId = value;
                RaisePropertyChanged(Strings.Lookup.Get(1140));
            }
        }
        private string _extensionName;
        public string ExtensionName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _extensionName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _extensionName = value;
                RaisePropertyChanged(Strings.Lookup.Get(1166));
            }
        }
        private bool _isChecked;
        public bool IsChecked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isChecked; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value is stored before notifying, so a listener that reads IsChecked in its
                // handler sees the new state.
                _isChecked = value;
                RaisePropertyChanged(Strings.Lookup.Get(1196));
            }
        }
        private bool _isEnabled;
        public bool IsEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isEnabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(Strings.Lookup.Get(1218));
            }
        }
    }
}
