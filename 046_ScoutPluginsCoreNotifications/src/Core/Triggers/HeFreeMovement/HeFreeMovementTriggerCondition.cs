/*
 * Immutable condition for the HeFreeMovement trigger that combines two flags with four shared
 * sub-conditions: unit, geofence, time and minimum-duration filters. Callers reach a sub-condition
 * generically through Get, keyed on the requested type. They replace one through Apply, which
 * returns a new instance and leaves this one unchanged. The reader and writer under Serialization
 * persist every field, so adding a property here also means extending both of them.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeFreeMovement
{
    public class HeFreeMovementTriggerCondition : INotificationTriggerCondition
    {
        public bool UseAllowingSensor { get; }
        public bool NotifyUnknownToolSessions { get; }
        public CoreNotificationTriggerMinEventDurationCondition MinEventDuration { get; }
        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }
        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }
        public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }


        public HeFreeMovementTriggerCondition(
            bool useAllowingSensor,
            bool notifyUnknownToolSessions,
            CoreNotificationTriggerMinEventDurationCondition minEventDuration,
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter)
        {
            UseAllowingSensor = useAllowingSensor;
            NotifyUnknownToolSessions = notifyUnknownToolSessions;
            MinEventDuration = minEventDuration;
            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
        }

        /// <summary>
        /// The match is on the exact type argument, not on assignability, so asking for a base
        /// class or interface of a sub-condition returns null. An unknown type also returns null,
        /// and so does a known type whose property is null.
        /// </summary>
        public TData Get<TData>() where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition)) return UnitFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition)) return GeofenceFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition)) return TimeFilter as TData;
            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return MinEventDuration as TData;
            return null;
        }

        /// <summary>
        /// Builds a copy with one sub-condition swapped and every other field kept, both flags
        /// included. The branch is chosen by TData, the static type argument, so a value passed
        /// through a variable typed as object or as a base type falls through and returns this
        /// unchanged.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // A null argument keeps the current unit filter, so Apply cannot clear a
                // sub-condition. For example,
                // Apply<CoreNotificationTriggerUnitFilterCondition>(null) yields a new instance
                // with the same content as this one.
                var unitFilter = data as CoreNotificationTriggerUnitFilterCondition
                                 ?? UnitFilter;

                return new HeFreeMovementTriggerCondition(
                    UseAllowingSensor,
                    NotifyUnknownToolSessions,
                    MinEventDuration,
                    unitFilter,
                    GeofenceFilter,
                    TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = data as CoreNotificationTriggerGeofenceFilterCondition
                                     ?? GeofenceFilter;

                return new HeFreeMovementTriggerCondition(
                    UseAllowingSensor,
                    NotifyUnknownToolSessions,
                    MinEventDuration,
                    UnitFilter,
                    geofenceFilter,
                    TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = data as CoreNotificationTriggerTimeFilterCondition
                                 ?? TimeFilter;

                return new HeFreeMovementTriggerCondition(
                    UseAllowingSensor,
                    NotifyUnknownToolSessions,
                    MinEventDuration,
                    UnitFilter,
                    GeofenceFilter,
                    timeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
            {
                var minEventDuration = data as CoreNotificationTriggerMinEventDurationCondition
                                       ?? MinEventDuration;

                return new HeFreeMovementTriggerCondition(
                    UseAllowingSensor,
                    NotifyUnknownToolSessions,
                    minEventDuration,
                    UnitFilter,
                    GeofenceFilter,
                    TimeFilter);
            }

            // An unrecognised type leaves the condition as it is and returns this same instance,
            // not a copy.
            return this;
        }
    }
}
