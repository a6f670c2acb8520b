/*
 * Holds the filters of a sensor-based notification trigger: minimum event duration, unit,
 * geofence, time and activation filters, plus an optional sensor type and a name. Instances are
 * never modified after construction. Get and Apply choose one of the five filter-condition types
 * by the exact type argument. Get returns the matching filter, and Apply returns a new condition
 * with only that filter replaced. The sensor type and name are set only through the constructor
 * and are not reachable through Get or Apply. Any other type argument gives null from Get and the
 * unchanged instance from Apply.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.UniSensor
{
    public class CoreNotificationTriggerUniSensorCondition : INotificationTriggerCondition
    {
		public CoreNotificationTriggerMinEventDurationCondition MinEventDuration { get; }

        public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }

        public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }

        public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }

        /// <summary>
        /// Null when read from version 1 data. The writer stores it as a nullable ushort.
        /// </summary>
        public SensorType? SensorTypeFilter { get; }
        /// <summary>
        /// Null when read from version 1 or 2 data.
        /// </summary>
        public string NameFilter { get; }

	    public CoreNotificationTriggerActivationFilterCondition ActivationFilter { get; }


        /// <summary>
        /// Stores every argument as given with no null checks; Apply and the reader build all
        /// instances through here.
        /// </summary>
        public CoreNotificationTriggerUniSensorCondition(CoreNotificationTriggerMinEventDurationCondition minEventDuration,
                                                         CoreNotificationTriggerUnitFilterCondition unitFilter,
                                                         CoreNotificationTriggerGeofenceFilterCondition geofenceFilter, 
                                                         CoreNotificationTriggerTimeFilterCondition timeFilter, 
                                                         SensorType? sensorTypeFilter,
                                                         string nameFilter,
                                                         CoreNotificationTriggerActivationFilterCondition activationFilter)
		{
			MinEventDuration = minEventDuration;
			UnitFilter = unitFilter;
			GeofenceFilter = geofenceFilter;
            TimeFilter = timeFilter;
            SensorTypeFilter = sensorTypeFilter;
		    NameFilter = nameFilter;
            ActivationFilter = activationFilter;
        }

		public TData Get<TData>() where TData : class
		{
		    // Matching is by exact type, so a derived type passed as TData falls through to null
		    // even if it would fit a property.
		    var type = typeof(TData);
		    if (type == typeof(CoreNotificationTriggerUnitFilterCondition))
		        return UnitFilter as TData;
            if (type == typeof(CoreNotificationTriggerGeofenceFilterCondition))
                return GeofenceFilter as TData;
            if (type == typeof(CoreNotificationTriggerTimeFilterCondition))
                return TimeFilter as TData;
		    if (type == typeof(CoreNotificationTriggerMinEventDurationCondition))
		        return MinEventDuration as TData;
		    if (type == typeof(CoreNotificationTriggerActivationFilterCondition))
		        return ActivationFilter as TData;

            return default(TData);
        }

		/// <summary>
		/// If data is null, the current filter is kept, so Apply&lt;T&gt;(null) with a known T
		/// yields a new instance with the same contents. For example, Apply(newTimeFilter) returns
		/// a copy sharing the other six values with this one.
		/// </summary>
		public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
		{
			var type = typeof(TData);

			if (type == typeof(CoreNotificationTriggerUnitFilterCondition))
			{
				var filter = data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter;
			    //these values are immutable, so we need to create new instance
				return new CoreNotificationTriggerUniSensorCondition(MinEventDuration, filter, GeofenceFilter, TimeFilter, SensorTypeFilter, NameFilter, ActivationFilter);
			}

			if (type == typeof(CoreNotificationTriggerGeofenceFilterCondition))
			{
				var filter = data as CoreNotificationTriggerGeofenceFilterCondition ?? GeofenceFilter;
			    //these values are immutable, so we need to create new instance
                return new CoreNotificationTriggerUniSensorCondition(MinEventDuration, UnitFilter, filter, TimeFilter, SensorTypeFilter, NameFilter, ActivationFilter);
			}

            if (type == typeof(CoreNotificationTriggerTimeFilterCondition))
            {
                var filter = data as CoreNotificationTriggerTimeFilterCondition ?? TimeFilter;
                //these values are immutable, so we need to create new instance
                return new CoreNotificationTriggerUniSensorCondition(MinEventDuration, UnitFilter, GeofenceFilter, filter, SensorTypeFilter, NameFilter, ActivationFilter);
            }

		    if (type == typeof(CoreNotificationTriggerMinEventDurationCondition))
		    {
		        // Unlike the other branches, this one swaps the first constructor argument; the
		        // argument order must stay aligned with the constructor.
		        var duration = data as CoreNotificationTriggerMinEventDurationCondition ?? MinEventDuration;
                return new CoreNotificationTriggerUniSensorCondition(duration, UnitFilter, GeofenceFilter, TimeFilter, SensorTypeFilter, NameFilter, ActivationFilter);
            }

		    if (type == typeof(CoreNotificationTriggerActivationFilterCondition))
		    {
		        var filter = data as CoreNotificationTriggerActivationFilterCondition ?? ActivationFilter;
                return new CoreNotificationTriggerUniSensorCondition(MinEventDuration, UnitFilter, GeofenceFilter, TimeFilter, SensorTypeFilter, NameFilter, filter);
            }

            // The same instance is returned, not a copy, for any type outside the five handled
            // ones.
            return this;
        }
	}
}
