/*
 * Holds the settings of the allowed-speed trigger as four sub-conditions: minimum event duration,
 * safe-driving profile, unit filter and time filter. The fields are readonly and set only in the
 * constructor. Get looks up one sub-condition by its type, and Apply builds a new instance with
 * that one replaced. CoreNotificationTriggerSpeedAllowedWriter reads these public fields directly
 * when it stores the condition, so renaming or retyping them touches the serialization code too.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Speed
{
    public class CoreNotificationTriggerSpeedAllowedCondition : INotificationTriggerCondition
    {
        /// <summary>
        /// These are public readonly fields rather than properties, and the writer reads each of
        /// them in a fixed order.
        /// </summary>
        public readonly CoreNotificationTriggerMinEventDurationCondition MinEventDuration;
        public readonly CoreNotificationTriggerSafeDrivingCondition SafeDrivingFilter;
        public readonly CoreNotificationTriggerUnitFilterCondition UnitFilter;
        public readonly CoreNotificationTriggerTimeFilterCondition TimeFilter;

        public CoreNotificationTriggerSpeedAllowedCondition(
            CoreNotificationTriggerMinEventDurationCondition minEventDuration,
            CoreNotificationTriggerSafeDrivingCondition safeDrivingFilter,
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter)
        {
            MinEventDuration = minEventDuration;
            SafeDrivingFilter = safeDrivingFilter;
            UnitFilter = unitFilter;
            TimeFilter = timeFilter;
        }

        /// <summary>
        /// Matches on the exact type only. There is no geofence case, so asking for the geofence
        /// filter, or any type not listed, returns null.
        /// </summary>
        public TData Get<TData>()
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
                return UnitFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
                return TimeFilter as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return MinEventDuration as TData;

            if (typeof(TData) == typeof(CoreNotificationTriggerSafeDrivingCondition))
                return SafeDrivingFilter as TData;

            return default(TData);
        }

        /// <summary>
        /// Each branch creates a new condition, passes the other three members through unchanged
        /// and falls back to the current value when data is null. A TData outside the four cases
        /// returns this unchanged.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerUnitFilterCondition) ?? UnitFilter;
                return new CoreNotificationTriggerSpeedAllowedCondition(MinEventDuration, SafeDrivingFilter, temporaryCondition, TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerTimeFilterCondition) ?? TimeFilter;
                return new CoreNotificationTriggerSpeedAllowedCondition(MinEventDuration, SafeDrivingFilter, UnitFilter, temporaryCondition);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return new CoreNotificationTriggerSpeedAllowedCondition((data as CoreNotificationTriggerMinEventDurationCondition) ?? MinEventDuration, SafeDrivingFilter, UnitFilter, TimeFilter);

            if (typeof(TData) == typeof(CoreNotificationTriggerSafeDrivingCondition))
            {
                // Uses the same null fallback as the other branches, written without parentheses.
                // Because as binds tighter than ??, it reads as (data as ...) ??
                // SafeDrivingFilter.
                var temporaryCondition = data as CoreNotificationTriggerSafeDrivingCondition ?? SafeDrivingFilter;
                return new CoreNotificationTriggerSpeedAllowedCondition(MinEventDuration, temporaryCondition, UnitFilter, TimeFilter);
            }

            return this;
        }
    }
}
