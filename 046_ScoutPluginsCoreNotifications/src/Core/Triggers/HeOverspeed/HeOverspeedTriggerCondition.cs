/*
 * Immutable condition for the HeOverspeed trigger, made only of the four shared sub-conditions:
 * minimum event duration, unit, geofence and time filters. It follows the same access pattern as
 * the HeFreeMovement condition. Get returns the sub-condition whose type exactly matches the type
 * argument. Apply returns a new condition with that one sub-condition replaced. There are no flags
 * or other state beyond these four properties.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeOverspeed
{
    public class HeOverspeedTriggerCondition : INotificationTriggerCondition
    {
        public CoreNotificationTriggerMinEventDurationCondition MinEventDuration { get; }
        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }
        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }
        public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }


        public HeOverspeedTriggerCondition(CoreNotificationTriggerMinEventDurationCondition minEventDuration,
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
        /// The type match is exact on TData, so any type not listed here, including a base type of
        /// a sub-condition, yields null.
        /// </summary>
        public TData Get<TData>() where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition)) return UnitFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition)) return GeofenceFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition)) return TimeFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition)) return MinEventDuration as TData;
            return null;
        }

        /// <summary>
        /// Every branch copies the three untouched sub-conditions into a new instance, so the
        /// original object is never modified.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // Passing null keeps the existing unit filter, so Apply only replaces and never
                // removes. For example,
                // Apply<CoreNotificationTriggerGeofenceFilterCondition>(null) returns a new object
                // holding the same four references.
                var unitFilter = data as CoreNotificationTriggerUnitFilterCondition
                                 ?? UnitFilter;

                // The constructor takes duration first, then unit, geofence and time, matching the
                // order of the property declarations.
                return new HeOverspeedTriggerCondition(
                    MinEventDuration,
                    unitFilter,
                    GeofenceFilter,
                    TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = data as CoreNotificationTriggerGeofenceFilterCondition
                                     ?? GeofenceFilter;

                return new HeOverspeedTriggerCondition(
                    MinEventDuration,
                    UnitFilter,
                    geofenceFilter,
                    TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = data as CoreNotificationTriggerTimeFilterCondition
                                 ?? TimeFilter;

                return new HeOverspeedTriggerCondition(
                    MinEventDuration,
                    UnitFilter,
                    GeofenceFilter,
                    timeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                var minEventDuration = data as CoreNotificationTriggerMinEventDurationCondition
                                       ?? MinEventDuration;

                return new HeOverspeedTriggerCondition(
                    minEventDuration,
                    UnitFilter,
                    GeofenceFilter,
                    TimeFilter);
            }

            // A type argument other than the four handled ones returns this same instance, not a
            // copy.
            return this;
        }
    }
}
