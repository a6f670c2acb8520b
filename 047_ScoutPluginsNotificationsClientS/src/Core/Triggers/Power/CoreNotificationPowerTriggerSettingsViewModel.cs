/*
 * Holds the editable minimum event duration for a power trigger. Its setter revalidates before
 * raising the change notification, so IsValid is current after every assignment, including the one
 * in the constructor.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Power
{
    public class CoreNotificationPowerTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        TimeSpan? _minEventDuration;
        public TimeSpan? MinEventDuration
        {
            get { return _minEventDuration; }
            set { _minEventDuration = value; Validate(); RaisePropertyChanged(nameof(MinEventDuration)); }
        }

        /// <summary>
        /// The valid range is 10 seconds to 99 hours inclusive: 9 seconds fails and 10 seconds
        /// passes.
        /// </summary>
        public TimeSpan? MinEventDurationMin { get { return TimeSpan.FromSeconds(10); } }
        public TimeSpan? MinEventDurationMax { get { return TimeSpan.FromHours(99); } }
        
        public CoreNotificationPowerTriggerSettingsViewModel(TimeSpan? minEventDuration)
        {
            MinEventDuration = minEventDuration;
        }

        public override string this[string columnName]
        {
            get
            {
                // Only the duration column can report an error; any other name gets an empty
                // string.
                if (columnName == nameof(MinEventDuration))
                {
                    if (!Validate())
                    {
                        return ValidationText = Infrastructure.Client.Properties.Resources.Validation_OutOfRangeError;
                    }
                }

                return string.Empty;
            }
        }

        public bool Validate()
        {
            // Null fails; otherwise both bounds are inclusive. The result is stored in IsValid as
            // well as returned.
            var result = MinEventDuration.HasValue && MinEventDuration >= MinEventDurationMin && MinEventDuration <= MinEventDurationMax;
            IsValid = result;
            return result;
        }
        
        public void Init()
        {
        }
    }
}
