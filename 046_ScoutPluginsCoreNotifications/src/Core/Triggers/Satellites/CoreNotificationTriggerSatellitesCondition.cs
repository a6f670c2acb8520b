/*
 * Holds the settings of a satellite-count trigger: a minimum satellite count plus four shared
 * sub-conditions for event duration, unit, geofence and time filtering. Every value is set once in
 * the constructor and exposed only through get-only properties, so an instance is never changed
 * after it is built. Callers read a sub-condition with Get and swap one with Apply. Apply returns
 * a new instance that holds the substitute and copies every other member across, and every branch
 * carries the satellite count over unchanged.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Satellites
{
    public class CoreNotificationTriggerSatellitesCondition : INotificationTriggerCondition
    {
        /// <summary>
        /// Copied as is into each instance that Apply builds. No Get or Apply branch reads or
        /// replaces it.
        /// </summary>
        public int MinSatelliteCount { get; }
        public CoreNotificationTriggerMinEventDurationCondition MinEventDuration { get; }
        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }
        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }
        public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }

        public CoreNotificationTriggerSatellitesCondition(int minSatelliteCount, CoreNotificationTriggerMinEventDurationCondition minEventDuration, CoreNotificationTriggerUnitFilterCondition unitFilter, CoreNotificationTriggerGeofenceFilterCondition geofenceFilter, CoreNotificationTriggerTimeFilterCondition timeFilter)
        {
            MinSatelliteCount = minSatelliteCount;
            MinEventDuration = minEventDuration;
            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
        }

        /// <summary>
        /// Picks the sub-condition by exact type equality, so a subclass of a filter type falls
        /// through. Any unmatched type gives null, including a type that only the speed conditions
        /// hold.
        /// </summary>
        public TData Get<TData>()
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
                return UnitFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
                return GeofenceFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
                return TimeFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return MinEventDuration as TData;

            return default(TData);
        }

        /// <summary>
        /// Returns a copy with the one sub-condition that matches TData swapped out. A null data
        /// keeps the current sub-condition, so
        /// Apply&lt;CoreNotificationTriggerTimeFilterCondition&gt;(null) still yields a new object
        /// equal in content to this one. A type outside the four cases returns this same instance,
        /// not a copy.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerUnitFilterCondition) ?? UnitFilter;
                return new CoreNotificationTriggerSatellitesCondition(MinSatelliteCount, MinEventDuration, temporaryCondition, GeofenceFilter, TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerGeofenceFilterCondition) ?? GeofenceFilter;
                return new CoreNotificationTriggerSatellitesCondition(MinSatelliteCount, MinEventDuration, UnitFilter, temporaryCondition, TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerTimeFilterCondition) ?? TimeFilter;
                return new CoreNotificationTriggerSatellitesCondition(MinSatelliteCount, MinEventDuration, UnitFilter, GeofenceFilter, temporaryCondition);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerMinEventDurationCondition) ?? MinEventDuration;
                return new CoreNotificationTriggerSatellitesCondition(MinSatelliteCount, temporaryCondition, UnitFilter, GeofenceFilter, TimeFilter);
            }

            return this;
        }
    }
}
