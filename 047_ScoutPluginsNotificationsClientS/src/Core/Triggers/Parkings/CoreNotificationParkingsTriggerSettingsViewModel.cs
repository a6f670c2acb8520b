/*
 * Holds the parking trigger's minimum event duration and validates it against 1 minute to 99 hours
 * inclusive, keeping the result in IsValid.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Parkings
{
    public class CoreNotificationParkingsTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        private TimeSpan? _minEventDuration;

        public TimeSpan? MinEventDuration
        {
            get { return _minEventDuration; }
            set
            {
                _minEventDuration = value;

                Validate();
                RaisePropertyChanged(nameof(MinEventDuration));
            }
        }
        public TimeSpan? MinEventDurationMin => TimeSpan.FromMinutes(1);
        public TimeSpan? MinEventDurationMax => TimeSpan.FromHours(99);

        public CoreNotificationParkingsTriggerSettingsViewModel(TimeSpan? minEventDuration)
        {
            MinEventDuration = minEventDuration;
        }

        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(MinEventDuration))
                {
                    // Calling Validate here also refreshes IsValid on every lookup.
                    if (!Validate())
                    {
                        return ValidationText = Resources.Validation_OutOfRangeError;
                    }
                }

                return string.Empty;
            }
        }

        public bool Validate()
        {
            // Lifted nullable comparisons give false when the value is null, so a cleared field is
            // invalid. For example, 30 seconds fails the lower bound and 2 hours passes.
            return IsValid = MinEventDuration >= MinEventDurationMin && MinEventDuration <= MinEventDurationMax;
        }

        /// <summary>
        /// IsValid is already set when the constructor assigns MinEventDuration.
        /// </summary>
        public void Init()
        {

        }
    }
}
