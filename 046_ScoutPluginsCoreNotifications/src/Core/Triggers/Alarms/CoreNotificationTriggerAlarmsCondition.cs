/*
 * Holds only the unit, geofence and time filters of an alarm notification trigger. It is
 * immutable: Get returns one filter picked by its exact type argument. Apply returns a new
 * condition with that one filter replaced, or this same instance for any other type.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Alarms
{
    public class CoreNotificationTriggerAlarmsCondition :
         INotificationTriggerCondition
    {
        /// <summary>
        /// Stores the three filters as given, nulls included, with no checks.
        /// </summary>
        public CoreNotificationTriggerAlarmsCondition(
            CoreNotificationTriggerUnitFilterCondition unitFilter,
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter,
            CoreNotificationTriggerTimeFilterCondition timeFilter)
        {
            UnitFilter = unitFilter;
            GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
        }

        /// <summary>
        /// A condition with no unit, geofence or time filter set.
        /// </summary>
        public CoreNotificationTriggerAlarmsCondition()
            : this(null, null, null)
        {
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


        /// <summary>
        /// Compares typeof(TData) exactly, so a base type or interface as the type argument matches
        /// no branch and gets null.
        /// </summary>
        public TData Get<TData>() where TData : class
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

            return null;
        }

        public INotificationTriggerCondition Apply<TData>(TData data)
            where TData : class
        {
            if (typeof(TData) == typeof(CoreNotificationTriggerUnitFilterCondition))
            {
                // A null data keeps the current filter through the ?? fallback, so Apply cannot
                // reset a filter to null; only the constructor can leave one unset.
                return new CoreNotificationTriggerAlarmsCondition(
                    data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter,
                    GeofenceFilter,
                    TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerGeofenceFilterCondition))
            {
                var geofenceFilter = data as CoreNotificationTriggerGeofenceFilterCondition ?? GeofenceFilter;

                return new CoreNotificationTriggerAlarmsCondition(
                   UnitFilter,
                    geofenceFilter,
                    TimeFilter);
            }

            if (typeof(TData) == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var timeFilter = data as CoreNotificationTriggerTimeFilterCondition ?? TimeFilter;

                return new CoreNotificationTriggerAlarmsCondition(
                   UnitFilter,
                   GeofenceFilter,
                    timeFilter);
            }

            // Any other TData returns the unchanged instance, not a copy.
            return this;
        }
    }
}
