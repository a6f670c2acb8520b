/*
 * Holds an immutable distance-passed trigger condition: four shared filter parts plus a distance,
 * a parking time and a flag, all set once in the constructor and exposed through get-only
 * properties. Get<TData> finds one of the four shared parts by its exact type. Apply<TData> builds
 * a copy with that one part swapped, so callers can read and replace filters without knowing the
 * concrete condition type. The three scalar values are carried unchanged into every copy Apply
 * makes.
 */
using System;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.DistancePassed
{
    public class CoreNotificationTriggerDistancePassedCondition : INotificationTriggerCondition
    {
        public CoreNotificationTriggerMinEventDurationCondition MinEventDuration
        {
            get;
        }

        /// <summary>
        /// This class never interprets DistanceKm, MinParkingTime or the flag below; it only stores
        /// them and passes them into each new instance that Apply builds.
        /// </summary>
        public double DistanceKm
        {
            get;
        }

        public TimeSpan MinParkingTime
        {
            get;
        }

        public bool UseMinParkingTimeFromFilterSettings
        {
            get;
        }

        public CoreNotificationTriggerUnitFilterCondition UnitFilter
        {
            get;
        }

        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter
        {
            get;
        }

        public CoreNotificationTriggerTimeFilterCondition TimeFilter
        {
            get;
        }

        public CoreNotificationTriggerDistancePassedCondition(CoreNotificationTriggerMinEventDurationCondition minEventDuration,
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter,
            double distanceKm,
            TimeSpan minParkingTime,
            bool useMinParkingTimeFromFilterSettings)
        {
            MinEventDuration = minEventDuration;
            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
            DistanceKm = distanceKm;
            MinParkingTime = minParkingTime;
            UseMinParkingTimeFromFilterSettings = useMinParkingTimeFromFilterSettings;
        }

        /// <summary>
        /// Types are compared with ==, not by assignability, so asking for a subclass or base type
        /// of a filter returns null rather than the stored part. Null also comes back for any type
        /// outside the four, and when the matching part was itself constructed as null.
        /// </summary>
        public TData Get<TData>() where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
                return UnitFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
                return GeofenceFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
                return TimeFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return MinEventDuration as TData;

            return null;
        }

        /// <summary>
        /// Returns a new condition with only the TData part replaced. If data is null, the existing
        /// part is kept, so Apply&lt;CoreNotificationTriggerTimeFilterCondition&gt;(null) yields a
        /// fresh instance with the same values rather than this.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var unitFilter = (data as CoreNotificationTriggerUnitFilterCondition) ?? UnitFilter;
                return new CoreNotificationTriggerDistancePassedCondition(MinEventDuration, unitFilter, GeofenceFilter, TimeFilter, DistanceKm, MinParkingTime, UseMinParkingTimeFromFilterSettings);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = (data as CoreNotificationTriggerGeofenceFilterCondition) ?? GeofenceFilter;
                return new CoreNotificationTriggerDistancePassedCondition(MinEventDuration, UnitFilter, geofenceFilter, TimeFilter, DistanceKm, MinParkingTime, UseMinParkingTimeFromFilterSettings);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = (data as CoreNotificationTriggerTimeFilterCondition) ?? TimeFilter;
                return new CoreNotificationTriggerDistancePassedCondition(MinEventDuration, UnitFilter, GeofenceFilter, timeFilter, DistanceKm, MinParkingTime, UseMinParkingTimeFromFilterSettings);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return new CoreNotificationTriggerDistancePassedCondition((data as CoreNotificationTriggerMinEventDurationCondition) ?? MinEventDuration, UnitFilter, GeofenceFilter, TimeFilter, DistanceKm, MinParkingTime, UseMinParkingTimeFromFilterSettings);

            // An unrecognised TData changes nothing and returns this same instance rather than a
            // copy, unlike the matched branches, which always allocate.
            return this;
        }
    }
}
