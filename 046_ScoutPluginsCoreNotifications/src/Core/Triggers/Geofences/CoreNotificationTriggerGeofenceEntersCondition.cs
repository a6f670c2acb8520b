/*
 * An immutable geofence-enter trigger condition that holds a transition flag and four optional
 * filter parts. Other code reads the parts with Get and swaps a single part with Apply, which
 * builds a new instance and leaves the original untouched. Both methods choose a branch by
 * comparing the generic type argument exactly with the four filter types. Any other type falls
 * through: Get gives null and Apply returns the same instance.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences
{
    public class CoreNotificationTriggerGeofenceEntersCondition : INotificationTriggerCondition
    {
        /// <summary>
        /// The transition flag is copied through every Apply unchanged; Get and Apply never expose
        /// or alter it.
        /// </summary>
        public readonly bool IsTransitionRequired;
        public readonly CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter;
        public readonly CoreNotificationTriggerUnitFilterCondition UnitFilter;
        public readonly CoreNotificationTriggerTimeFilterCondition TimeFilter;
        public readonly CoreNotificationTriggerMinEventDurationCondition MinEventDuration;
        
        public CoreNotificationTriggerGeofenceEntersCondition(
            bool isTransitionRequired,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerUnitFilterCondition unitFilter, 
            CoreNotificationTriggerTimeFilterCondition timeFilter,
            CoreNotificationTriggerMinEventDurationCondition minEventDuration)
        {
            IsTransitionRequired = isTransitionRequired;
            GeofenceFilter = geofenceFilter;
            UnitFilter = unitFilter;
            TimeFilter = timeFilter;
            MinEventDuration = minEventDuration;
        }
        
        /// <summary>
        /// The check is typeof(TData) against each filter type, so it uses the static type argument
        /// and not the runtime type. A base or interface type argument matches no branch and
        /// returns null.
        /// </summary>
        public TData Get<TData>()
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                return UnitFilter as TData;
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                return GeofenceFilter as TData;
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                return TimeFilter as TData;
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                return MinEventDuration as TData;
            }
            return null;
        }

        /// <summary>
        /// Apply builds a fresh condition in which only the matching part is replaced. If data is
        /// null, or fails the cast, the `?? field` fallback keeps the current part. For example,
        /// Apply&lt;CoreNotificationTriggerTimeFilterCondition&gt;(null) returns a new object equal
        /// in content to this one.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var unitFilter = data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter;
                return new CoreNotificationTriggerGeofenceEntersCondition(IsTransitionRequired, GeofenceFilter, unitFilter, TimeFilter, MinEventDuration);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = data as CoreNotificationTriggerGeofenceFilterCondition ?? GeofenceFilter;
                return new CoreNotificationTriggerGeofenceEntersCondition(IsTransitionRequired, geofenceFilter, UnitFilter, TimeFilter, MinEventDuration);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = data as CoreNotificationTriggerTimeFilterCondition ?? TimeFilter;
                return new CoreNotificationTriggerGeofenceEntersCondition(IsTransitionRequired, GeofenceFilter, UnitFilter, timeFilter, MinEventDuration);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                var minEventDuration = data as CoreNotificationTriggerMinEventDurationCondition ?? MinEventDuration;
                return new CoreNotificationTriggerGeofenceEntersCondition(IsTransitionRequired, GeofenceFilter, UnitFilter, TimeFilter, minEventDuration);
            }
            // When TData matches none of the filter types, the same instance is returned. This
            // happens, for example, when TData is inferred as object.
            return this;
        }
    }
}
