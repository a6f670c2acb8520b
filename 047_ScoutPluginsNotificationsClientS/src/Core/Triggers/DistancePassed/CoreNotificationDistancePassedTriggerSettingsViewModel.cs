/*
 * Holds the editable distance-passed settings and validates them for binding. Each setter stores
 * the value and raises a change notification, but no setter revalidates. IsValid is refreshed only
 * when Validate runs, and the column indexer runs it on every query.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.DistancePassed
{
    public class CoreNotificationDistancePassedTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        double _distanceKm;
        public double DistanceKm
        {
            get { return _distanceKm; }
            set { _distanceKm = value; RaisePropertyChanged(nameof(DistanceKm)); }
        }

        TimeSpan _minParkingTime;
        public TimeSpan MinParkingTime
        {
            get { return _minParkingTime; }
            set { _minParkingTime = value; RaisePropertyChanged(nameof(MinParkingTime)); }
        }

        /// <summary>
        /// The allowed parking-time range is 1 minute to 99 hours inclusive. 30 seconds or 99 hours
        /// 1 minute fail, and exactly 99 hours passes.
        /// </summary>
        public TimeSpan? MinParkingTimeMin { get { return TimeSpan.FromMinutes(1); } }
        public TimeSpan? MinParkingTimeMax { get { return TimeSpan.FromHours(99); } }

        bool _useMinParkingTimeFromFilterSettings;
        public bool UseMinParkingTimeFromFilterSettings
        {
            get { return _useMinParkingTimeFromFilterSettings; }
            set { _useMinParkingTimeFromFilterSettings = value; RaisePropertyChanged(nameof(UseMinParkingTimeFromFilterSettings)); }
        }

        public CoreNotificationDistancePassedTriggerSettingsViewModel(double distanceKm, bool useMinParkingTimeFromFilterSettings, TimeSpan minParkingTime)
        {
            DistanceKm = distanceKm;
            UseMinParkingTimeFromFilterSettings = useMinParkingTimeFromFilterSettings;
            MinParkingTime = minParkingTime;
        }

        /// <summary>
        /// Revalidates both fields first, so IsValid reflects the whole model whichever column is
        /// asked about. It then returns the out-of-range text only when the named column's field
        /// fails. Any other column, including the parking-time flag, gets an empty string.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                Validate();
                if (columnName == nameof(DistanceKm))
                {
                    if (!ValidateDistance())
                    {
                        return ValidationText = Infrastructure.Client.Properties.Resources.Validation_OutOfRangeError;
                    }
                }
                else if (columnName == nameof(MinParkingTime))
                {
                    if (!ValidateMinParkingTime())
                    {
                        return ValidationText = Infrastructure.Client.Properties.Resources.Validation_OutOfRangeError;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// There is no upper bound: 0 km passes and -0.1 km fails.
        /// </summary>
        public bool ValidateDistance()
        {
            return DistanceKm >= 0;
        }

        /// <summary>
        /// This check runs even when UseMinParkingTimeFromFilterSettings is set.
        /// </summary>
        public bool ValidateMinParkingTime()
        {
            return MinParkingTime >= MinParkingTimeMin && MinParkingTime <= MinParkingTimeMax;
        }

        public void Validate()
        {
            IsValid = ValidateDistance() && ValidateMinParkingTime();
        }

        public void Init()
        {
        }
    }
}
