/*
 * Holds the four optional filters of a breaks trigger and lets callers read or replace them by
 * type without changing the instance. Get and Apply both compare the exact type argument against
 * the four filter classes. Apply builds a fresh condition with one filter swapped and the other
 * three carried over, so an existing condition can be shared as it stands.
 */
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Breaks
{
	public class CoreNotificationTriggerBreaksCondition : INotificationTriggerCondition
	{
		public CoreNotificationTriggerMinEventDurationCondition MinEventDuration { get; }
		public CoreNotificationTriggerUnitFilterCondition UnitFilter { get; }
		public CoreNotificationTriggerTimeFilterCondition TimeFilter { get; }
		public CoreNotificationTriggerGeofenceFilterCondition GeofenceFilter { get; }

		/// <summary>
		/// The parameter order is duration, unit, geofence, time, which differs from the property
		/// order; the calls in Apply follow this parameter order, and new calls must too.
		/// </summary>
		public CoreNotificationTriggerBreaksCondition(CoreNotificationTriggerMinEventDurationCondition minEventDuration, CoreNotificationTriggerUnitFilterCondition unitFilter, CoreNotificationTriggerGeofenceFilterCondition geofenceFilter, CoreNotificationTriggerTimeFilterCondition timeFilter)
		{
			MinEventDuration = minEventDuration;
			UnitFilter = unitFilter;
			TimeFilter = timeFilter;
			GeofenceFilter = geofenceFilter;
		}

		/// <summary>
		/// A condition with the given minimal duration and no unit, geofence or time filter set.
		/// </summary>
		public CoreNotificationTriggerBreaksCondition(CoreNotificationTriggerMinEventDurationCondition minEventDuration)
			: this(minEventDuration, null, null, null)
		{
		}

		#region Implementation of INotificationTriggerCondition

		/// <summary>
		/// Matches typeof(TData) exactly, so asking for a base type or an interface of a filter
		/// gives null rather than the stored filter; a type outside the four also gives null.
		/// </summary>
		public TData Get<TData>() where TData : class
		{
			if (typeof (TData) == typeof (CoreNotificationTriggerUnitFilterCondition))
				return UnitFilter as TData;

			if (typeof (TData) == typeof (CoreNotificationTriggerTimeFilterCondition))
				return TimeFilter as TData;

			if (typeof (TData) == typeof (CoreNotificationTriggerMinEventDurationCondition))
				return MinEventDuration as TData;

			if (typeof (TData) == typeof (CoreNotificationTriggerGeofenceFilterCondition))
				return GeofenceFilter as TData;

			return null;
		}

		/// <summary>
		/// Returns a new condition rather than changing this one. Because data is cast with as and
		/// falls back with ??, passing null keeps the current filter, so Apply cannot clear a
		/// filter. A type argument that matches none of the four returns this unchanged.
		/// </summary>
		public INotificationTriggerCondition Apply<TData>(TData data) where TData : class
		{
			if (typeof (TData) == typeof (CoreNotificationTriggerUnitFilterCondition))
			{
				var unitFilter = data as CoreNotificationTriggerUnitFilterCondition ?? UnitFilter;

				return new CoreNotificationTriggerBreaksCondition(
					MinEventDuration,
					unitFilter,
					GeofenceFilter,
					TimeFilter);
			}

			if (typeof (TData) == typeof (CoreNotificationTriggerTimeFilterCondition))
			{
				var timeFilter = data as CoreNotificationTriggerTimeFilterCondition ?? TimeFilter;

				return new CoreNotificationTriggerBreaksCondition(
					MinEventDuration,
					UnitFilter,
					GeofenceFilter,
					timeFilter);
			}

			if (typeof (TData) == typeof (CoreNotificationTriggerMinEventDurationCondition))
			{
				var minEventDuration = data as CoreNotificationTriggerMinEventDurationCondition ?? MinEventDuration;

				return new CoreNotificationTriggerBreaksCondition(
					minEventDuration,
					UnitFilter,
					GeofenceFilter,
					TimeFilter);
			}

			if (typeof (TData) == typeof (CoreNotificationTriggerGeofenceFilterCondition))
			{
				var geofenceFilter = data as CoreNotificationTriggerGeofenceFilterCondition ?? GeofenceFilter;

				return new CoreNotificationTriggerBreaksCondition(
					MinEventDuration,
					UnitFilter,
					geofenceFilter,
					TimeFilter);
			}

			return this;
		}

		#endregion
	}
}
