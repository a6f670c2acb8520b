/*
 * Edits the filters of an accident trigger condition. The constructor copies the condition into
 * fields, turning its TimeSpan values into seconds. Bindable properties then change those fields
 * and raise change notifications. Every data-error lookup runs a full range check that updates
 * IsValid, then returns an out-of-range message only for the column asked about. Each numeric
 * value has an inclusive range, and the filter flags do not affect whether a value is checked.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Notifications.Core.Triggers.Accidents;
using Scout.Plugins.Notifications.Client.Triggers;
using INotificationTriggerViewPage = Scout.Plugins.Notifications.Client.Triggers.INotificationTriggerViewPage;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Accidents
{
    public class CoreNotificationAccidentsTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        private bool _useMinImpactForceFilter;
        private double _minImpactForceG;
        private bool _useStandingInRadiusFilter;
        private double _radiusM;
        private double _standingInRadiusDurationSec;
        private bool _useParkingAfterAccidentFilter;
        private double _afterAccidentTimeoutSec;
        private double _parkingDurationSec;

        /// <summary>
        /// The condition is dereferenced, so it must not be null. Durations are stored as seconds,
        /// so a two-minute TimeSpan becomes 120.0.
        /// </summary>
        public CoreNotificationAccidentsTriggerSettingsViewModel(CoreNotificationTriggerAccidentsCondition condition)
        {
            _useMinImpactForceFilter = condition.UseMinImpactForceFilter;
            _minImpactForceG = condition.MinImpactForceG;
            _useStandingInRadiusFilter = condition.UseStandingInRadiusFilter;
            _radiusM = condition.RadiusM;
            _standingInRadiusDurationSec = condition.StandingInRadiusDuration.TotalSeconds;
            _useParkingAfterAccidentFilter = condition.UseParkingAfterAccidentFilter;
            _afterAccidentTimeoutSec = condition.AfterAccidentTimeout.TotalSeconds;
            _parkingDurationSec = condition.ParkingDuration.TotalSeconds;
        }

        /// <summary>
        /// Does nothing, because all state is set in the constructor.
        /// </summary>
        public void Init()
        { }

        /// <summary>
        /// The change notifications use string names that must match the property names, because
        /// the indexer compares columns against the same strings.
        /// </summary>
        public bool UseMinImpactForceFilter 
        {
            get { return _useMinImpactForceFilter; }
            set 
            {
                _useMinImpactForceFilter = value;

                RaisePropertyChanged("UseMinImpactForceFilter");
            } 
        }

        /// <summary>
        /// Valid from 0 to ushort.MaxValue (65535), both inclusive.
        /// </summary>
        public double MinImpactForceG 
        {
            get { return _minImpactForceG; }
            set 
            {
                _minImpactForceG = value;

                RaisePropertyChanged("MinImpactForceG");
            } 
        }

        public bool UseStandingInRadiusFilter 
        {
            get { return _useStandingInRadiusFilter; }
            set 
            {
                _useStandingInRadiusFilter = value;

                RaisePropertyChanged("UseStandingInRadiusFilter");
            } 
        }

        /// <summary>
        /// Valid from 0 to 500 inclusive.
        /// </summary>
        public double RadiusM 
        {
            get { return _radiusM; }
            set 
            {
                _radiusM = value;

                RaisePropertyChanged("RadiusM");
            } 
        }

        /// <summary>
        /// Valid from 0 to 3600 seconds inclusive, which is up to one hour. The same range applies
        /// to both timeout values below.
        /// </summary>
        public double StandingInRadiusDurationSec 
        {
            get { return _standingInRadiusDurationSec; }
            set 
            {
                _standingInRadiusDurationSec = value;

                RaisePropertyChanged("StandingInRadiusDurationSec");
            } 
        }

        public bool UseParkingAfterAccidentFilter 
        {
            get { return _useParkingAfterAccidentFilter; }
            set 
            {
                _useParkingAfterAccidentFilter = value;

                RaisePropertyChanged("UseParkingAfterAccidentFilter");
            } 
        }

        public double AfterAccidentTimeoutSec 
        {
            get { return _afterAccidentTimeoutSec; }
            set 
            {
                _afterAccidentTimeoutSec = value;

                RaisePropertyChanged("AfterAccidentTimeoutSec");
            } 
        }

        public double ParkingDurationSec 
        {
            get { return _parkingDurationSec; }
            set 
            {
                _parkingDurationSec = value;

                RaisePropertyChanged("ParkingDurationSec");
            } 
        }

        #region Validation

        /// <summary>
        /// Validate runs on every lookup, so IsValid covers all fields whichever column is asked
        /// about. Only the requested column gets a message, and returning it also sets
        /// ValidationText.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                Validate();

                if (columnName == "MinImpactForceG" && !ValidateMinImpactForce())
                {
                    return ValidationText = Resources.Validation_OutOfRangeError;
                }
                if (columnName == "RadiusM" && !ValidateRadius())
                {
                    return ValidationText = Resources.Validation_OutOfRangeError;
                }
                if (columnName == "StandingInRadiusDurationSec" && !ValidateStandingInRadiusDuration())
                {
                    return ValidationText = Resources.Validation_OutOfRangeError;
                }
                if (columnName == "AfterAccidentTimeoutSec" && !ValidateAfterAccidentTimeout())
                {
                    return ValidationText = Resources.Validation_OutOfRangeError;
                }
                if (columnName == "ParkingDurationSec" && !ValidateParkingDuration())
                {
                    return ValidationText = Resources.Validation_OutOfRangeError;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first failing check. For example, a RadiusM of 600
        /// makes the result false without checking the durations. The result is also stored in
        /// IsValid.
        /// </summary>
        public bool Validate()
        {
            var valid =
                ValidateMinImpactForce() &&
                ValidateRadius() &&
                ValidateStandingInRadiusDuration() &&
                ValidateAfterAccidentTimeout() &&
                ValidateParkingDuration();

            IsValid = valid;

            return valid;
        }

        private bool ValidateMinImpactForce()
        {
            // Both bounds are inclusive. NaN fails both comparisons and so counts as invalid, and
            // the same holds for the other range checks.
            return (MinImpactForceG >= 0) && (MinImpactForceG <= ushort.MaxValue);
        }

        private bool ValidateRadius()
        {
            return (RadiusM >= 0) && (RadiusM <= 500);
        }

        private bool ValidateStandingInRadiusDuration()
        {
            return (StandingInRadiusDurationSec >= 0) && (StandingInRadiusDurationSec <= 3600);
        }

        private bool ValidateAfterAccidentTimeout()
        {
            return (AfterAccidentTimeoutSec >= 0) && (AfterAccidentTimeoutSec <= 3600);
        }

        private bool ValidateParkingDuration()
        {
            return (ParkingDurationSec >= 0) && (ParkingDurationSec <= 3600);
        }

        #endregion

        #region INotificationTriggerViewPage

        /// <summary>
        /// The explicit interface members forward to the matching ViewModelBase members.
        /// </summary>
        string INotificationTriggerViewPage.ValidationText => ValidationText;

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

        #endregion
    }
}
