/*
 * Immutable parking trigger condition that holds four filter parts: minimum event duration, unit,
 * geofence and time. Get returns the part whose type exactly equals the generic argument. Apply
 * returns a new condition with that part replaced. Neither method changes the instance, and an
 * unrecognised type yields null from Get and the same instance from Apply.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Parkings
{
    public class CoreNotificationTriggerParkingsCondition : INotificationTriggerCondition
    {
        public CoreNotificationTriggerMinEventDurationCondition MinEventDuration { get; }
        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }
        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }
        public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }

        /// <summary>
        /// The constructor order (minimum duration, unit, geofence, time) differs from the stream
        /// order used by the reader and writer, so callers must pass arguments by position with
        /// care.
        /// </summary>
        public CoreNotificationTriggerParkingsCondition(
            CoreNotificationTriggerMinEventDurationCondition minEventDuration,
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter)
        {
            MinEventDuration = minEventDuration;
            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
        }

        /// <summary>
        /// The match uses typeof(TData) exactly, so a derived or base type argument matches no
        /// branch and gives null.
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
        /// Each branch copies three parts and replaces one. A null or mismatched data keeps the
        /// existing part through the `??` fallback. For example,
        /// Apply&lt;CoreNotificationTriggerUnitFilterCondition&gt;(null) yields a new condition
        /// with identical parts.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var unitFilter = data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter;
                return new CoreNotificationTriggerParkingsCondition(MinEventDuration, unitFilter, GeofenceFilter, TimeFilter);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = data as CoreNotificationTriggerGeofenceFilterCondition ?? GeofenceFilter;
                return new CoreNotificationTriggerParkingsCondition(MinEventDuration, UnitFilter, geofenceFilter, TimeFilter);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = data as CoreNotificationTriggerTimeFilterCondition ?? TimeFilter;
                return new CoreNotificationTriggerParkingsCondition(MinEventDuration, UnitFilter, GeofenceFilter, timeFilter);
            }
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                var minEventDuration = data as CoreNotificationTriggerMinEventDurationCondition ?? MinEventDuration;
                return new CoreNotificationTriggerParkingsCondition(minEventDuration, UnitFilter, GeofenceFilter, TimeFilter);
            }
            // An unknown TData returns this instance rather than a copy.
            return this;
        }
    }
}
