/*
 * Deserializes the shared trigger filters from a DeserializationStream, exposing each one through
 * an explicit ICustomReader implementation that forwards to a public read method. Most filters go
 * through ReadNullableClassWithVersion, which hands a version number to a private dispatcher. That
 * dispatcher picks the layout for that version or throws SerializationException. The minimal event
 * duration is a bare TimeSpan with no null or version wrapper. Unit and geofence ids carry groups
 * in the sign of the ids, and geofences also use id 0 to flag a required transition, undoing what
 * the common writer encodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization
{
	public class CoreNotificationTriggerCommonReader : ICustomReader<CoreNotificationTriggerUnitFilterCondition>,
		ICustomReader<CoreNotificationTriggerGeofenceFilterCondition>,
		ICustomReader<CoreNotificationTriggerTimeFilterCondition>,
		ICustomReader<CoreNotificationTriggerMinEventDurationCondition>,
		ICustomReader<CoreNotificationTriggerActivationFilterCondition>
	{
		/// <summary>
		/// Geofence id 0 is reserved as a flag rather than a real geofence; it must equal the
		/// writer's marker of the same name.
		/// </summary>
		private const Int32 IsGeofenceTransitionRequiredMarker = 0;

		#region Implementation of ICustomReader<CoreNotificationTriggerUnitFilterCondition>

		CoreNotificationTriggerUnitFilterCondition ICustomReader<CoreNotificationTriggerUnitFilterCondition>.Read(DeserializationStream stream)
		{
			return ReadUnitsCondition(stream);
		}

		#endregion

		#region Implementation of ICustomReader<CoreNotificationTriggerGeofenceFilterCondition>

		CoreNotificationTriggerGeofenceFilterCondition ICustomReader<CoreNotificationTriggerGeofenceFilterCondition>.Read(DeserializationStream stream)
		{
			return ReadGeofencesCondition(stream);
		}

		#endregion

		#region Implementation of ICustomReader<CoreNotificationTriggerTimeFilterCondition>

		CoreNotificationTriggerTimeFilterCondition ICustomReader<CoreNotificationTriggerTimeFilterCondition>.Read(DeserializationStream stream)
		{
			return ReadTimeFilterCondition(stream);
		}

		#endregion

		#region Implementation of ICustomReader<CoreNotificationTriggerMinEventDurationCondition>

		CoreNotificationTriggerMinEventDurationCondition ICustomReader<CoreNotificationTriggerMinEventDurationCondition>.Read(DeserializationStream stream)
		{
			return ReadMinEventDurationCondition(stream);
		}

		#endregion

		#region Implementation of ICustomReader<CoreNotificationTriggerActivationFilterCondition>

		CoreNotificationTriggerActivationFilterCondition ICustomReader<CoreNotificationTriggerActivationFilterCondition>.Read(DeserializationStream stream)
		{
			return ReadActivationFilterCondition(stream);
		}

		#endregion

		public CoreNotificationTriggerUnitFilterCondition ReadUnitsCondition(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<CoreNotificationTriggerUnitFilterCondition>(ReadUnits);
		}

		public CoreNotificationTriggerGeofenceFilterCondition ReadGeofencesCondition(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<CoreNotificationTriggerGeofenceFilterCondition>(ReadGeofences);
		}

		/// <summary>
		/// Reads the geofence id list and mode with no null marker or version in front, for callers
		/// that keep the filter inside their own layout, and reports whether the transition marker
		/// was present.
		/// </summary>
		public CoreNotificationTriggerGeofenceFilterCondition ReadRawGeofenceFilter(DeserializationStream stream, out Boolean isTransitionRequired)
		{
			return ReadGeofencesV1_2(stream, out isTransitionRequired);
		}

		public CoreNotificationTriggerTimeFilterCondition ReadTimeFilterCondition(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<CoreNotificationTriggerTimeFilterCondition>(ReadTimeFilter);
		}

		/// <summary>
		/// Always returns a non-null condition, so a null duration written by the writer comes back
		/// as a condition holding TimeSpan.Zero.
		/// </summary>
		public CoreNotificationTriggerMinEventDurationCondition ReadMinEventDurationCondition(DeserializationStream stream)
		{
			return new CoreNotificationTriggerMinEventDurationCondition(stream.ReadTimeSpan());
		}

		public CoreNotificationTriggerActivationFilterCondition ReadActivationFilterCondition(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<CoreNotificationTriggerActivationFilterCondition>(ReadActivationFilter);
		}

		/// <summary>
		/// Versions 1 and above share one unit layout; version 0 is rejected.
		/// </summary>
		private static CoreNotificationTriggerUnitFilterCondition ReadUnits(DeserializationStream stream, Byte version)
		{
			if (version >= 1)
				return ReadUnitsV1_2(stream);

			throw new System.Runtime.Serialization.SerializationException();
		}

		private static CoreNotificationTriggerGeofenceFilterCondition ReadGeofences(DeserializationStream stream, Byte version)
		{
			if (version >= 1)
			{
				Boolean transitionRequired;
				return ReadGeofencesV1_2(stream, out transitionRequired);
			}

			throw new System.Runtime.Serialization.SerializationException();
		}

		/// <summary>
		/// Version 1 data lacks the timezone and the minimal interval between events; version 2 and
		/// above, including the writer's current 3, use the longer layout.
		/// </summary>
		private static CoreNotificationTriggerTimeFilterCondition ReadTimeFilter(DeserializationStream stream, Byte version)
		{
			if (version == 1)
				return ReadTimeFilterV1(stream);

			if (version >= 2)
				return ReadTimeFilterV2(stream);

			throw new System.Runtime.Serialization.SerializationException();
		}

		/// <summary>
		/// The activation filter exists only from version 3, so older versions throw.
		/// </summary>
		private static CoreNotificationTriggerActivationFilterCondition ReadActivationFilter(DeserializationStream stream, Byte version)
		{
			if (version >= 3)
				return ReadActivationFilterV1(stream);

			throw new System.Runtime.Serialization.SerializationException();
		}

		/// <summary>
		/// The wire holds no mode, so the sign of the first non-zero id picks it: positive means
		/// Units and negative means Groups. Zero ids are skipped, and a null, empty or all-zero
		/// list leaves None. For example [-3, -5] gives Groups with ids [3, 5], and [3, 5] gives
		/// Units unchanged.
		/// </summary>
		private static CoreNotificationTriggerUnitFilterCondition ReadUnitsV1_2(DeserializationStream stream)
		{
			var ids = stream.ReadCollection(stream.ReadInt32);
			var mode = CoreNotificationTriggerUnitFilterConditionMode.None;

			if (ids != null && ids.Count > 0)
			{
				foreach (var id in ids)
				{
					if (id > 0)
					{
						mode = CoreNotificationTriggerUnitFilterConditionMode.Units;
						break;
					}

					if (id < 0)
					{
						mode = CoreNotificationTriggerUnitFilterConditionMode.Groups;
						break;
					}
				}

				// Group ids are held positive in memory, so their signs are stripped; Units ids
				// are kept as read.
				if (mode == CoreNotificationTriggerUnitFilterConditionMode.Groups)
				{
					var unsignedIds = new Int32[ids.Count];

					for (var i = 0; i < ids.Count; i++)
						unsignedIds[i] = Math.Abs(ids[i]);

					ids = new ReadOnlyList<Int32>(unsignedIds);
				}
			}

			return new CoreNotificationTriggerUnitFilterCondition(mode, ids);
		}

		private static CoreNotificationTriggerGeofenceFilterCondition ReadGeofencesV1_2(DeserializationStream stream, out Boolean isTransitionRequired)
		{
			isTransitionRequired = false;
			// A null collection is treated as empty, and collecting into a set drops duplicate
			// ids.
			var idsSet = new HashSet<Int32>(stream.ReadCollection(stream.ReadInt32) ?? new ReadOnlyList<Int32>());
			// Id 0 is the transition marker, not a geofence, so it is taken out before the sign
			// check; without the removal it would stay among the ids.
			isTransitionRequired = idsSet.Contains(IsGeofenceTransitionRequiredMarker);

			if (isTransitionRequired)
				idsSet.Remove(IsGeofenceTransitionRequiredMarker);

			var ids = new ReadOnlySet<Int32>(idsSet);
			var mode = CoreNotificationTriggerGeofenceFilterConditionMode.InsideGeofence;

			// The mode byte is read only when stream.CanRead() allows it; otherwise the mode stays
			// InsideGeofence.
			if (stream.CanRead())
				mode = (CoreNotificationTriggerGeofenceFilterConditionMode)stream.ReadByte();

			if (ids.Count > 0)
			{
				var isGroup = false;

				// Only the first non-zero id in the set's enumeration order is checked; the writer
				// negates every id of a group filter, so a single sign is enough.
				foreach (var id in ids)
				{
					if (id > 0)
						break;

					if (id < 0)
					{
						isGroup = true;
						break;
					}
				}

				if (isGroup)
				{
					var unsignedIds = new HashSet<Int32>();

					foreach (var id in ids)
						unsignedIds.Add(Math.Abs(id));

					ids = new ReadOnlySet<Int32>(unsignedIds);

					// The wire carries only the geofence modes, so a group filter comes back as
					// its group counterpart, and other modes are kept. For example ids {-4, -7}
					// with InsideGeofence read as InsideGroup with {4, 7}.
					if (mode == CoreNotificationTriggerGeofenceFilterConditionMode.InsideGeofence)
						mode = CoreNotificationTriggerGeofenceFilterConditionMode.InsideGroup;

					if (mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGeofence)
						mode = CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGroup;
				}
			}

			return new CoreNotificationTriggerGeofenceFilterCondition(mode, ids);
		}

		/// <summary>
		/// In the old layout there is no timezone, so null is passed, and the minimal interval
		/// between events defaults to zero.
		/// </summary>
		private static CoreNotificationTriggerTimeFilterCondition ReadTimeFilterV1(DeserializationStream stream)
		{
			var dateCondition = stream.ReadNullableClass(ReadTimeFilterDateV1_2);
			var timeCondition = stream.ReadNullableClass(ReadTimeFilterTimeV1_2);
			var daysCondition = stream.ReadNullableClass(ReadTimeFilterDaysV1_2);
			var notificationAllowedInterval = stream.ReadTimeSpan();
			var minIntervalBetweenEvents = TimeSpan.Zero;

			return new CoreNotificationTriggerTimeFilterCondition(null, dateCondition, timeCondition, daysCondition, notificationAllowedInterval, minIntervalBetweenEvents);
		}

		/// <summary>
		/// The field order must match WriteTimeFilter: the timezone string, then the three nullable
		/// sub-conditions, then the two intervals.
		/// </summary>
		private static CoreNotificationTriggerTimeFilterCondition ReadTimeFilterV2(DeserializationStream stream)
		{
			var timezoneOlsonId = stream.ReadString();
			var dateCondition = stream.ReadNullableClass(ReadTimeFilterDateV1_2);
			var timeCondition = stream.ReadNullableClass(ReadTimeFilterTimeV1_2);
			var daysCondition = stream.ReadNullableClass(ReadTimeFilterDaysV1_2);
			var notificationAllowedInterval = stream.ReadTimeSpan();
			var minIntervalBetweenEvents = stream.ReadTimeSpan();

			return new CoreNotificationTriggerTimeFilterCondition(timezoneOlsonId, dateCondition, timeCondition, daysCondition, notificationAllowedInterval, minIntervalBetweenEvents);
		}

		/// <summary>
		/// The date, time and days sub-conditions carry no version of their own and are read the
		/// same way for versions 1 and 2.
		/// </summary>
		private static CoreNotificationTriggerTimeFilterDateCondition ReadTimeFilterDateV1_2(DeserializationStream stream)
		{
			var mode = (CoreNotificationTriggerTimeFilterConditionMode)stream.ReadByte();
			var beginDate = stream.ReadDateTime();
			var endDate = stream.ReadDateTime();

			return new CoreNotificationTriggerTimeFilterDateCondition(mode, beginDate, endDate);
		}

		private static CoreNotificationTriggerTimeFilterTimeCondition ReadTimeFilterTimeV1_2(DeserializationStream stream)
		{
			var mode = (CoreNotificationTriggerTimeFilterConditionMode)stream.ReadByte();
			var beginTime = stream.ReadTimeSpan();
			var endTime = stream.ReadTimeSpan();

			return new CoreNotificationTriggerTimeFilterTimeCondition(mode, beginTime, endTime);
		}

		private static CoreNotificationTriggerTimeFilterDaysCondition ReadTimeFilterDaysV1_2(DeserializationStream stream)
		{
			var isEnabled = stream.ReadBoolean();
			var monday = stream.ReadBoolean();
			var tuesday = stream.ReadBoolean();
			var wednesday = stream.ReadBoolean();
			var thursday = stream.ReadBoolean();
			var friday = stream.ReadBoolean();
			var saturday = stream.ReadBoolean();
			var sunday = stream.ReadBoolean();

			return new CoreNotificationTriggerTimeFilterDaysCondition(isEnabled, monday, tuesday, wednesday, thursday, friday, saturday, sunday);
		}

		private static CoreNotificationTriggerActivationFilterCondition ReadActivationFilterV1(DeserializationStream stream)
		{
			var isTriggeringOnlyInsideGeofence = stream.ReadBoolean();

			return new CoreNotificationTriggerActivationFilterCondition(isTriggeringOnlyInsideGeofence);
		}

		public CoreNotificationTriggerCommonReader()
		{
		}
	}
}
