/*
 * Describes a geofence-exit trigger with the same shape as the entry condition. A transition flag
 * and geofence, unit, time and minimum event duration filters sit in public readonly fields set
 * once by the constructor. Get<TData> returns the filter whose type equals the type argument, and
 * Apply<TData> returns a copy with that filter replaced. The Exits reader fills MinEventDuration
 * with null for version 1 data.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences
{
    public class CoreNotificationTriggerGeofenceExitsCondition
        : INotificationTriggerCondition
    {
        /// <summary>
        /// Kept apart from GeofenceFilter in memory, but written to and read from the stream in one
        /// raw geofence call with it.
        /// </summary>
        public readonly bool IsTransitionRequired;
        public readonly CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter;
        public readonly CoreNotificationTriggerUnitFilterCondition UnitFilter;
        public readonly CoreNotificationTriggerTimeFilterCondition TimeFilter;
        /// <summary>
        /// May be null for conditions loaded from version 1 data.
        /// </summary>
        public readonly CoreNotificationTriggerMinEventDurationCondition MinEventDuration;

        public CoreNotificationTriggerGeofenceExitsCondition(
            bool isTransitionRequired,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter,
            CoreNotificationTriggerMinEventDurationCondition minEventDuration
            )
        {
            IsTransitionRequired = isTransitionRequired;
            GeofenceFilter = geofenceFilter;
            UnitFilter = unitFilter;
            TimeFilter = timeFilter;
            MinEventDuration = minEventDuration;
        }

        /// <summary>
        /// Uses exact type equality, so only the four declared filter types match; any other type
        /// argument, including a base type, yields null.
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
            if(type == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                return (MinEventDuration as TData);
            }
            return default(TData);
        }

        /// <summary>
        /// Leaves this instance untouched; each matched branch passes the unchanged flag and
        /// filters to a new condition.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data) 
            where TData : class
        {
            var type = typeof(TData);
            if (type == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var unitFilter = ((data as CoreNotificationTriggerUnitFilterCondition) ??
                    UnitFilter);
                return new CoreNotificationTriggerGeofenceExitsCondition(
                    IsTransitionRequired, GeofenceFilter, unitFilter, TimeFilter, MinEventDuration);
            }
            if (type == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = ((data as CoreNotificationTriggerGeofenceFilterCondition) ??
                    GeofenceFilter);
                return new CoreNotificationTriggerGeofenceExitsCondition(
                    IsTransitionRequired, geofenceFilter, UnitFilter, TimeFilter, MinEventDuration);
            }
            if (type == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = ((data as CoreNotificationTriggerTimeFilterCondition) ??
                    TimeFilter);
                return new CoreNotificationTriggerGeofenceExitsCondition(
                    IsTransitionRequired, GeofenceFilter, UnitFilter, timeFilter, MinEventDuration);
            }
            if (type == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                // Null data falls back to the current value, which may itself be null after a
                // version 1 read.
                var minEventDuration = ((data as CoreNotificationTriggerMinEventDurationCondition) ??
                    MinEventDuration);
                return new CoreNotificationTriggerGeofenceExitsCondition(
                    IsTransitionRequired, GeofenceFilter, UnitFilter, TimeFilter, minEventDuration);
            }
            // An unknown filter type returns this condition itself rather than a copy.
            return this;
        }
    }
}
