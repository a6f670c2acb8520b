/*
 * Describes a geofence-entry trigger in public readonly fields: whether a transition is required,
 * plus geofence, unit, time and minimum event duration filters. Get<TData> and Apply<TData> let
 * generic code fetch or replace any of the four filters by its type. Apply returns a new condition
 * and leaves this one as it was. The Enters reader and writer store the transition flag together
 * with the geofence filter, and conditions read from version 1 data carry a null MinEventDuration.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences
{
    public class CoreNotificationTriggerGeofenceEntersCondition
        : INotificationTriggerCondition
    {
        /// <summary>
        /// Written and read in the same raw geofence call as GeofenceFilter, so the two travel
        /// together on the stream.
        /// </summary>
        public readonly bool IsTransitionRequired;
        public readonly CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter;
        public readonly CoreNotificationTriggerUnitFilterCondition UnitFilter;
        public readonly CoreNotificationTriggerTimeFilterCondition TimeFilter;
        /// <summary>
        /// Null when read from version 1 data, so code using it must allow for a missing minimum
        /// duration.
        /// </summary>
        public readonly CoreNotificationTriggerMinEventDurationCondition MinEventDuration;

        public CoreNotificationTriggerGeofenceEntersCondition(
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
        /// Compares typeof(TData) to each of the four filter types in turn; a type argument that
        /// matches none returns null.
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
        /// A matched type builds a new condition, copying the transition flag and the three
        /// untouched filters.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data) 
            where TData : class
        {
            var type = typeof(TData);
            if (type == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // If data is null the current filter is kept, so a filter cannot be cleared
                // through Apply.
                var unitFilter = ((data as CoreNotificationTriggerUnitFilterCondition) ??
                    UnitFilter);
                return new CoreNotificationTriggerGeofenceEntersCondition(
                    IsTransitionRequired, GeofenceFilter, unitFilter, TimeFilter, MinEventDuration);
            }
            if (type == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = ((data as CoreNotificationTriggerGeofenceFilterCondition) ??
                    GeofenceFilter);
                return new CoreNotificationTriggerGeofenceEntersCondition(
                    IsTransitionRequired, geofenceFilter, UnitFilter, TimeFilter, MinEventDuration);
            }
            if (type == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = ((data as CoreNotificationTriggerTimeFilterCondition) ??
                    TimeFilter);
                return new CoreNotificationTriggerGeofenceEntersCondition(
                    IsTransitionRequired, GeofenceFilter, UnitFilter, timeFilter, MinEventDuration);
            }
            if (type == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                // This branch lets a condition read from version 1, where this field is null, be
                // given a minimum duration afterwards.
                var minEventDuration = ((data as CoreNotificationTriggerMinEventDurationCondition) ??
                    MinEventDuration);
                return new CoreNotificationTriggerGeofenceEntersCondition(
                    IsTransitionRequired, GeofenceFilter, UnitFilter, TimeFilter, minEventDuration);
            }
            return this;
        }
    }
}
