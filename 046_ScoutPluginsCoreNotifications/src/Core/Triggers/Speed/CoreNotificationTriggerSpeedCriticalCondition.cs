/*
 * Holds the settings of the critical-speed trigger, with the same four sub-conditions as the
 * allowed-speed condition: event duration, safe-driving profile, unit filter and time filter.
 * Everything is fixed at construction. Get returns a sub-condition by type, and Apply produces a
 * new condition with one sub-condition substituted. CoreNotificationTriggerSpeedCriticalWriter
 * reads the public fields directly, and CoreNotificationTriggerSpeedCriticalReader calls this
 * constructor with the decoded values.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Speed
{
    public class CoreNotificationTriggerSpeedCriticalCondition : INotificationTriggerCondition
    {
        /// <summary>
        /// These are read directly by the critical-speed writer. Their order of storage is unit,
        /// time, duration, then the safe-driving parts.
        /// </summary>
        public readonly CoreNotificationTriggerMinEventDurationCondition MinEventDuration;
        public readonly CoreNotificationTriggerSafeDrivingCondition SafeDrivingFilter;
        public readonly CoreNotificationTriggerUnitFilterCondition UnitFilter;
        public readonly CoreNotificationTriggerTimeFilterCondition TimeFilter;

        public CoreNotificationTriggerSpeedCriticalCondition(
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
        /// Compares types exactly. Geofence filters and any other type have no branch and come back
        /// as null.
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
        /// Builds a fresh condition in which only the member whose type equals TData changes. A
        /// null data reuses the existing member, and an unknown TData hands back this same object.
        /// </summary>
        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerUnitFilterCondition) ?? UnitFilter;
                return new CoreNotificationTriggerSpeedCriticalCondition(MinEventDuration, SafeDrivingFilter, temporaryCondition, TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var temporaryCondition = (data as CoreNotificationTriggerTimeFilterCondition) ?? TimeFilter;
                return new CoreNotificationTriggerSpeedCriticalCondition(MinEventDuration, SafeDrivingFilter, UnitFilter, temporaryCondition);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerMinEventDurationCondition))
                return new CoreNotificationTriggerSpeedCriticalCondition((data as CoreNotificationTriggerMinEventDurationCondition) ?? MinEventDuration, SafeDrivingFilter, UnitFilter, TimeFilter);

            if (typeof(TData) == typeof(CoreNotificationTriggerSafeDrivingCondition))
            {
                // Here as is applied before ??, so a null or mismatched data leaves
                // SafeDrivingFilter in place.
                var temporaryCondition = data as CoreNotificationTriggerSafeDrivingCondition ?? SafeDrivingFilter;
                return new CoreNotificationTriggerSpeedCriticalCondition(MinEventDuration, temporaryCondition, UnitFilter, TimeFilter);
            }

            return this;
        }
    }
}
