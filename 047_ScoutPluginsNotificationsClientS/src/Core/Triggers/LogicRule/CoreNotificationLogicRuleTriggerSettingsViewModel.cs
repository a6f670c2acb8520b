/*
 * Holds a logic-rule trigger's minimum duration, rule-name filter and inside-geofence flag, and
 * validates them for binding. Each validated setter re-runs Validate, which stores the combined
 * result in IsValid. The string indexer returns a per-property error text. AnyRule and
 * NameFilterEnabled expose one flag in opposite senses.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.LogicRule
{
    public class CoreNotificationLogicRuleTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        private TimeSpan? _minDuration;
        private bool _anyRule;
        private bool _onlyInsideGeofence;
        private string _nameFilter;

        public TimeSpan? MinDuration
        {
            get { return _minDuration; }
            set
            {
                _minDuration = value;

                Validate();
                RaisePropertyChanged(nameof(MinDuration));
            }
        }
        /// <summary>
        /// Inclusive valid range for MinDuration is 0 seconds to 99 hours; a null duration is
        /// invalid.
        /// </summary>
        public TimeSpan? MinEventDurationMin => TimeSpan.FromSeconds(0);
        public TimeSpan? MinEventDurationMax => TimeSpan.FromHours(99);

        public bool AnyRule
        {
            get
            {
                return _anyRule;
            }
            set
            {
                _anyRule = value;

                Validate();
                RaisePropertyChanged(nameof(AnyRule));
                // NameFilter and NameFilterEnabled are raised too, because the name-filter
                // validation and enabled state depend on this flag.
                RaisePropertyChanged(nameof(NameFilter));
                RaisePropertyChanged(nameof(NameFilterEnabled));
            }
        }

        /// <summary>
        /// Inverse of AnyRule over the same field; its setter raises the same three notifications.
        /// </summary>
        public bool NameFilterEnabled
        {
            get { return !_anyRule; }
            set
            {
                _anyRule = !value;

                Validate();
                RaisePropertyChanged(nameof(AnyRule));
                RaisePropertyChanged(nameof(NameFilter));
                RaisePropertyChanged(nameof(NameFilterEnabled));
            }
        }

        public bool IsTriggeringOnlyInsideGeofences
        {
            get { return _onlyInsideGeofence; }
            set
            {
                _onlyInsideGeofence = value;
                RaisePropertyChanged(nameof(IsTriggeringOnlyInsideGeofences));
            }
        }

        public string NameFilter
        {
            get { return _nameFilter; }
            set
            {
                _nameFilter = value;

                Validate();
                RaisePropertyChanged(nameof(NameFilter));
            }
        }

        public CoreNotificationLogicRuleTriggerSettingsViewModel(TimeSpan? minDuration, string nameFilter, bool isTriggeringOnlyInsideGeofences)
        {
            // This first assignment runs Validate while _anyRule is false and _nameFilter null, so
            // IsValid is briefly false. The last AnyRule assignment validates again with all
            // values set.
            MinDuration = minDuration;
            IsTriggeringOnlyInsideGeofences = isTriggeringOnlyInsideGeofences;

            // A null or empty filter becomes AnyRule true with NameFilter set to the empty string.
            // GetNameFilter turns that back into null, so a null filter round-trips.
            if (string.IsNullOrEmpty(nameFilter))
            {
                NameFilter = string.Empty;
                AnyRule = true;
            }
            else
            {
                NameFilter = nameFilter;
                AnyRule = false;
            }
        }

        /// <summary>
        /// Returns an error message for an out-of-range MinDuration or a missing name filter and
        /// also stores it in ValidationText. Returns the empty string when the value is valid or
        /// for any other property.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(MinDuration))
                {
                    if (!ValidateMinDuration())
                    {
                        return ValidationText = Resources.Validation_OutOfRangeError;
                    }
                }

                if (columnName == nameof(NameFilter))
                {
                    if (!ValidateNameFilter())
                    {
                        return ValidationText = Resources.Validation_EmptyFieldError;
                    }
                }

                return string.Empty;
            }
        }

        public bool Validate()
        {
            return IsValid = ValidateMinDuration() && ValidateNameFilter();
        }

        private bool ValidateMinDuration()
        {
            if (MinDuration != null && MinDuration >= MinEventDurationMin && MinDuration <= MinEventDurationMax)
            {
                return true;
            }

            return false;
        }

        private bool ValidateNameFilter()
        {
            // Whitespace-only text passes, since only null and empty are rejected.
            return AnyRule || !string.IsNullOrEmpty(NameFilter);
        }

        public void Init()
        {
            Validate();
        }

        public string GetNameFilter()
        {
            // Any text left in NameFilter is dropped while AnyRule is set; for example, "A" with
            // AnyRule true gives null.
            return AnyRule ? null : NameFilter;
        }

        public bool GetActivationFilter()
        {
            return IsTriggeringOnlyInsideGeofences;
        }
    }
}
