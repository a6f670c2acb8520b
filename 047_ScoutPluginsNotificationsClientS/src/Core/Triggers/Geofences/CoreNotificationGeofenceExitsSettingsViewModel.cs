/*
 * Holds the extra settings of a geofence-exit trigger: a transition choice stored as two opposite
 * flags, and a minimum event duration that must be set and lie between zero and 99 hours. Every
 * duration write calls Validate to refresh IsValid and ValidationText, and the indexer applies the
 * same rule for each bound property. The explicit interface members pass through to the inherited
 * events and text.
 */
namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Geofences
{
    using System;
    using Scout.Infrastructure.Client;
    using Scout.Plugins.Notifications.Client.Studio.Properties;
    using Scout.Plugins.Notifications.Client.Triggers;

    public class CoreNotificationGeofenceExitsSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        private TimeSpan? _minEventDuration;
        private bool _isTransitionNotRequired;
        private bool _isTransitionRequired;

        public TimeSpan? MinEventDuration
        {
            get { return _minEventDuration; }
            set
            {
                // The value is validated before PropertyChanged is raised, so IsValid and
                // ValidationText already match when bindings refresh.
                _minEventDuration = value;
                Validate();
                RaisePropertyChanged("MinEventDuration");
            }
        }

        /// <summary>
        /// Inclusive limits of zero and 99 hours, shared by Validate and the indexer.
        /// </summary>
        public TimeSpan? MinEventDurationMin
        {
            get { return TimeSpan.FromSeconds(0); }
        }

        public TimeSpan? MinEventDurationMax
        {
            get { return TimeSpan.FromHours(99); }
        }

        public bool IsTransitionNotRequired
        {
            get { return _isTransitionNotRequired; }
            set
            {
                // The guard stops the two setters from recursing. Setting this to false sets
                // IsTransitionRequired to true, which assigns false here again, finds no change
                // and returns. The partner's notification is raised first.
                if (_isTransitionNotRequired == value)
                    return;
                _isTransitionNotRequired = value;
                IsTransitionRequired = !value;
                RaisePropertyChanged("IsTransitionNotRequired");
            }
        }

        public bool IsTransitionRequired
        {
            get { return _isTransitionRequired; }
            set
            {
                if (_isTransitionRequired == value)
                    return;
                _isTransitionRequired = value;
                IsTransitionNotRequired = !value;
                RaisePropertyChanged("IsTransitionRequired");
            }
        }

        public CoreNotificationGeofenceExitsSettingsViewModel(bool isTransitionRequired, TimeSpan? minEventDuration)
        {
            // Both fields start false, so passing false makes this line a no-op, and the following
            // line supplies the true not-required flag. Passing true sets both flags here, and the
            // following line returns early.
            IsTransitionRequired = isTransitionRequired;
            IsTransitionNotRequired = !isTransitionRequired;
            MinEventDuration = minEventDuration;
        }

        public void Init()
        {
            // Re-raises both flag notifications, since the constructor may have skipped one.
            // Validate then recomputes IsValid over the true set first.
            IsValid = true;
            RaisePropertyChanged("IsTransitionRequired");
            RaisePropertyChanged("IsTransitionNotRequired");
            Validate();
        }

        public void Validate()
        {
            // A null duration, a negative one, or one such as 100 hours above the 99 hour limit
            // makes the page invalid and shows the out-of-range text.
            if (!MinEventDuration.HasValue || MinEventDuration < MinEventDurationMin || MinEventDuration > MinEventDurationMax)
            {
                IsValid = false;
                ValidationText = Resources.CommonTrigger_Parameters_Validation_MinEventDurationOutOfRange;
            }
            else
            {
                IsValid = true;
                ValidationText = String.Empty;
            }
        }

        /// <summary>
        /// Checks only MinEventDuration, by the Validate rule, and also stores the failure message
        /// in ValidationText. A valid value returns an empty string without clearing
        /// ValidationText.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "MinEventDuration")
                {
                    if (!MinEventDuration.HasValue || MinEventDuration < MinEventDurationMin || MinEventDuration > MinEventDurationMax)
                        return ValidationText = Resources.CommonTrigger_Parameters_Validation_MinEventDurationOutOfRange;
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Passes through to the inherited ValidationText, as the events below do to the same-named
        /// inherited events.
        /// </summary>
        string INotificationTriggerViewPage.ValidationText
        {
            get { return ValidationText; }
        }

        event EventHandler INotificationTriggerViewPage.IsValidChanged
        {
            add { IsValidChanged += value; }
            remove { IsValidChanged -= value; }
        }

        event EventHandler INotificationTriggerViewPage.ValidationTextChanged
        {
            add { ValidationTextChanged += value; }
            remove { ValidationTextChanged -= value; }
        }

        event EventHandler INotificationTriggerViewPage.IsBusyChanged
        {
            add { IsBusyChanged += value; }
            remove { IsBusyChanged -= value; }
        }

        event EventHandler INotificationTriggerViewPage.Changed
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }
    }
}
