/*
 * Holds the settings of a fueling and defueling trigger in get-only properties set once by the
 * constructor: two on/off flags, each with a minimum volume percentage, unit, geofence and time
 * filters, and a period for ignoring repeated events. Get<TData> hands out one of the three
 * filters. Apply<TData> builds a new condition with one filter swapped. Together they let callers
 * read or replace filters without knowing the concrete condition type. Both pick the filter by
 * comparing typeof(TData), the type argument given at the call, so the declared type matters, not
 * the runtime type of the value.
 */
using System;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.FuelingDefueling
{
    public class CoreNotificationTriggerFuelingDefuelingCondition
        : INotificationTriggerCondition
    {
        public bool CheckFueling { get; }
        public double MinFuelingVolumePercents { get; }

        public bool CheckDefueling { get; }
        public double MinDefuelingVolumePercents { get; }

        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }
        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }
        public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }
        public TimeSpan RepeatedFuelingDefuelingEventIgnorePeriod { get; }

        /// <summary>
        /// Stores every argument as given with no checks; a null filter is kept and later returned
        /// by Get.
        /// </summary>
        public CoreNotificationTriggerFuelingDefuelingCondition(
            bool checkFueling,
            double minFuelingVolumePercents,
            bool checkDefueling,
            double minDefuelingVolumePercents,
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter,
            TimeSpan repeatedFuelingDefuelingEventIgnorePeriod
            )
        {
            CheckFueling = checkFueling;
            MinFuelingVolumePercents = minFuelingVolumePercents;
            CheckDefueling = checkDefueling;
            MinDefuelingVolumePercents = minDefuelingVolumePercents;
            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
            RepeatedFuelingDefuelingEventIgnorePeriod = repeatedFuelingDefuelingEventIgnorePeriod;
        }

        /// <summary>
        /// Matches the type argument exactly. Asking for a base or derived type of a filter, or for
        /// a filter this condition lacks such as CoreNotificationTriggerMinEventDurationCondition,
        /// falls through to null.
        /// </summary>
        public TData Get<TData>() where TData : class
        {
            var type = typeof(TData);
            if(type == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                return (UnitFilter as TData);
            }
            if(type == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                return (GeofenceFilter as TData);
            }
            if(type == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                return (TimeFilter as TData);
            }
            return default(TData);
        }

        /// <summary>
        /// Never changes this instance: a matched filter type yields a new condition with the other
        /// seven values copied across.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(
            TData data)
            where TData : class
        {
            var type = typeof(TData);
            if (type == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // Null or mismatched data turns into null through as, and ?? then keeps the
                // current filter. Apply therefore cannot remove a filter, yet it still returns a
                // fresh object.
                var unitFilter =
                    ((data as CoreNotificationTriggerUnitFilterCondition) ??
                        UnitFilter);
                return new CoreNotificationTriggerFuelingDefuelingCondition(
                    CheckFueling, MinFuelingVolumePercents, CheckDefueling, MinDefuelingVolumePercents,
                    unitFilter, GeofenceFilter, TimeFilter, RepeatedFuelingDefuelingEventIgnorePeriod);
            }
            if (type == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter =
                    ((data as CoreNotificationTriggerGeofenceFilterCondition) ??
                        GeofenceFilter);
                return new CoreNotificationTriggerFuelingDefuelingCondition(
                    CheckFueling, MinFuelingVolumePercents, CheckDefueling, MinDefuelingVolumePercents,
                    UnitFilter, geofenceFilter, TimeFilter, RepeatedFuelingDefuelingEventIgnorePeriod);
            }
            if (type == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter =
                    ((data as CoreNotificationTriggerTimeFilterCondition) ??
                        TimeFilter);
                return new CoreNotificationTriggerFuelingDefuelingCondition(
                    CheckFueling, MinFuelingVolumePercents, CheckDefueling, MinDefuelingVolumePercents,
                    UnitFilter, GeofenceFilter, timeFilter, RepeatedFuelingDefuelingEventIgnorePeriod);
            }
            // Any other type argument returns this same instance, so callers can apply a filter
            // kind the condition does not carry.
            return this;
        }
    }
}
