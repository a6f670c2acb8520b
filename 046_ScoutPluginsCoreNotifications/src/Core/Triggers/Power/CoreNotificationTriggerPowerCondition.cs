/*
 * Holds an immutable power trigger condition made of the four shared filter parts, set once in the
 * constructor and exposed only through get-only properties. Get<TData> returns one part chosen by
 * its exact type. Apply<TData> returns a copy with that part replaced, letting generic code read
 * and swap filters on any condition.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Power
{
    public class CoreNotificationTriggerPowerCondition : INotificationTriggerCondition
    {
        public CoreNotificationTriggerMinEventDurationCondition MinEventDuration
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

        public CoreNotificationTriggerPowerCondition(CoreNotificationTriggerMinEventDurationCondition minEventDuration,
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
        /// Types are compared with ==, so only the four exact filter types match. A derived or
        /// unrelated type, or a part that was stored as null, gives null.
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
        /// Builds a new condition with just the TData part replaced and the other three copied by
        /// reference. A null data keeps the current part, so Apply with null still allocates an
        /// equal copy rather than returning this.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var unitFilter = (data as CoreNotificationTriggerUnitFilterCondition) ?? UnitFilter;
                return new CoreNotificationTriggerPowerCondition(MinEventDuration, unitFilter, GeofenceFilter, TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = (data as CoreNotificationTriggerGeofenceFilterCondition) ?? GeofenceFilter;
                return new CoreNotificationTriggerPowerCondition(MinEventDuration, UnitFilter, geofenceFilter, TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = (data as CoreNotificationTriggerTimeFilterCondition) ?? TimeFilter;
                return new CoreNotificationTriggerPowerCondition(MinEventDuration, UnitFilter, GeofenceFilter, timeFilter);
            }

            // The minimum-duration part follows the same rule as the branches above, with the null
            // fallback written inline.
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return new CoreNotificationTriggerPowerCondition((data as CoreNotificationTriggerMinEventDurationCondition) ?? MinEventDuration, UnitFilter, GeofenceFilter, TimeFilter);

            // For any other TData nothing is replaced, and the same instance is returned rather
            // than a new one.
            return this;
        }
    }
}
