/*
 * Base view model for one stage of the expert-mode configuration. It holds a name, description,
 * ordinal and enabled flag. Every change to the flag, and every call to `WasChanged` from a
 * derived class, invokes the shared callback passed in by the owner.
 */
using System;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    internal abstract class CommonStageConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Owner's change notification; it is invoked without a null check, so a null callback
        /// throws on the first change.
        /// </summary>
        protected readonly Action _wasChanged;

        private bool _isEnabled;

        protected CommonStageConfigurationViewModel(string name, string description, int index, bool canBeDisabled, bool isEnabled, Action wasChanged)
        {
            _wasChanged = wasChanged;
            Name = name;
            Index = index;
            Description = description;
            // A stage that cannot be disabled starts enabled whatever was passed:
            // canBeDisabled=false, isEnabled=false gives true.
            _isEnabled = !canBeDisabled || isEnabled;
            CanBeDisabled = canBeDisabled;
        }

        public string Name { get; private set; }

        public string Label
        {
            get
            {
                // Index 3, Name "Filter": IndexText is "3. ", plus a space, giving "3.  Filter"
                // with two spaces. Index 0 gives just the name.
                return Index != 0 
                    ? IndexText + @" " + Name 
                    : Name;
            }
        }

        public string Description { get; private set; }

        public int Index { get; private set; }

        public string IndexText
        {
            get
            {
                return Index != 0 
                    ? string.Format(@"{0}. ", Index) 
                    : string.Empty;
            }
        }

        public bool CanBeDisabled { get; private set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            // The setter does not look at `CanBeDisabled`. It raises the notification and calls
            // the callback on every assignment, even when the value is unchanged.
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
                _wasChanged();
            }
        }

        protected void WasChanged()
        {
            _wasChanged();
        }
    }
}
