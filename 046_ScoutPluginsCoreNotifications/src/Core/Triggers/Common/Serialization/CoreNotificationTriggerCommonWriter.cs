/*
 * Serializes the shared trigger filters to a SerializationStream, mirroring the common reader.
 * Each filter except the minimal event duration is written through WriteNullableClassWithVersion
 * with Version 3, and readers dispatch on that number; the duration is written as a bare TimeSpan.
 * A group filter is encoded by negating its ids and writing the matching geofence mode, and a
 * required geofence transition is encoded by adding id 0, so the reader can recover both.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization
{
	public class CoreNotificationTriggerCommonWriter : ICustomWriter<CoreNotificationTriggerUnitFilterCondition>,
		ICustomWriter<CoreNotificationTriggerGeofenceFilterCondition>,
		ICustomWriter<CoreNotificationTriggerTimeFilterCondition>,
		ICustomWriter<CoreNotificationTriggerMinEventDurationCondition>,
		ICustomWriter<CoreNotificationTriggerActivationFilterCondition>
	{
		/// <summary>
		/// Tagged on every versioned filter written here; raising it requires the reader's version
		/// dispatchers to accept the new number and its layout.
		/// </summary>
		public const Byte Version = 3;
		/// <summary>
		/// Must match the reader's marker; id 0 in a written geofence set means a transition is
		/// required.
		/// </summary>
		private const Int32 IsGeofenceTransitionRequiredMarker = 0;

		#region Implementation of ICustomWriter<CoreNotificationTriggerUnitFilterCondition>

		void ICustomWriter<CoreNotificationTriggerUnitFilterCondition>.Write(SerializationStream stream, CoreNotificationTriggerUnitFilterCondition data)
		{
			WriteUnitsCondition(stream, data);
		}

		#endregion

		#region Implementation of ICustomWriter<CoreNotificationTriggerGeofenceFilterCondition>

		void ICustomWriter<CoreNotificationTriggerGeofenceFilterCondition>.Write(SerializationStream stream, CoreNotificationTriggerGeofenceFilterCondition data)
		{
			WriteGeofencesCondition(stream, data);
		}

		#endregion

		#region Implementation of ICustomWriter<CoreNotificationTriggerTimeFilterCondition>

		void ICustomWriter<CoreNotificationTriggerTimeFilterCondition>.Write(SerializationStream stream, CoreNotificationTriggerTimeFilterCondition data)
		{
			WriteTimeFilterCondition(stream, data);
		}

		#endregion

		#region Implementation of ICustomWriter<CoreNotificationTriggerMinEventDurationCondition>

		void ICustomWriter<CoreNotificationTriggerMinEventDurationCondition>.Write(SerializationStream stream, CoreNotificationTriggerMinEventDurationCondition data)
		{
			WriteMinEventDurationCondition(stream, data);
		}

		#endregion

		#region Implementation of ICustomWriter<CoreNotificationTriggerActivationFilterCondition>

		void ICustomWriter<CoreNotificationTriggerActivationFilterCondition>.Write(SerializationStream stream, CoreNotificationTriggerActivationFilterCondition data)
		{
			WriteActivationCondition(stream, data);
		}

		#endregion

		public void WriteActivationCondition(SerializationStream stream, CoreNotificationTriggerActivationFilterCondition data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteActivationFilter);
		}

		public void WriteUnitsCondition(SerializationStream stream, CoreNotificationTriggerUnitFilterCondition data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteUnits);
		}

		public void WriteGeofencesCondition(SerializationStream stream, CoreNotificationTriggerGeofenceFilterCondition data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteGeofences);
		}

		/// <summary>
		/// Writes with no null marker or version, as the counterpart of ReadRawGeofenceFilter. When
		/// a transition is required, id 0 is added to a copy of the ids, which leaves the passed
		/// condition untouched; for example {4, 7} becomes {0, 4, 7}.
		/// </summary>
		public void WriteRawGeofenceFilter(SerializationStream stream, CoreNotificationTriggerGeofenceFilterCondition data, Boolean isTransitionRequired)
		{
			if (data != null && isTransitionRequired)
			{
				var idsSet = new HashSet<Int32>(data.Ids ?? new ReadOnlySet<Int32>());
				idsSet.Add(IsGeofenceTransitionRequiredMarker);
				var ids = new ReadOnlySet<Int32>(idsSet);
				data = new CoreNotificationTriggerGeofenceFilterCondition(data.Mode, ids);
			}

			WriteGeofences(stream, data);
		}

		public void WriteTimeFilterCondition(SerializationStream stream, CoreNotificationTriggerTimeFilterCondition data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteTimeFilter);
		}

		public void WriteMinEventDurationCondition(SerializationStream stream, CoreNotificationTriggerMinEventDurationCondition data)
		{
			// A null condition is written as TimeSpan.Zero, so it reads back as a zero-duration
			// condition, not null.
			stream.Write(data?.Duration ?? TimeSpan.Zero);
		}

		/// <summary>
		/// Only Groups mode changes the ids: each one is written as minus its absolute value, so
		/// Groups [3, 5] goes out as [-3, -5]. The mode itself is not written and is rebuilt from
		/// the signs on read. A null list is written as empty.
		/// </summary>
		private static void WriteUnits(SerializationStream stream, CoreNotificationTriggerUnitFilterCondition condition)
		{
			var ids = condition.Ids;

			if (ids != null && ids.Count > 0 && condition.Mode == CoreNotificationTriggerUnitFilterConditionMode.Groups)
			{
				var signedIds = new Int32[ids.Count];

				for (var i = 0; i < ids.Count; i++)
					signedIds[i] = -Math.Abs(ids[i]);

				ids = new ReadOnlyList<Int32>(signedIds);
			}

			stream.WriteCollection(ids ?? new ReadOnlyList<Int32>(), stream.Write);
		}

		/// <summary>
		/// Group modes are written as their geofence counterparts with negated ids, so InsideGroup
		/// {4, 7} goes out as {-4, -7} plus InsideGeofence, and the reader reverses this. With no
		/// ids, a group mode is written as it is.
		/// </summary>
		private static void WriteGeofences(SerializationStream stream, CoreNotificationTriggerGeofenceFilterCondition condition)
		{
			var ids = condition.Ids;
			var mode = condition.Mode;

			if (ids != null && ids.Count > 0)
			{
				if (condition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.InsideGroup || condition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGroup)
				{
					var signedIds = new HashSet<Int32>();

					foreach (var id in ids)
						signedIds.Add(-Math.Abs(id));

					ids = new ReadOnlySet<Int32>(signedIds);

					if (mode == CoreNotificationTriggerGeofenceFilterConditionMode.InsideGroup)
						mode = CoreNotificationTriggerGeofenceFilterConditionMode.InsideGeofence;

					if (mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGroup)
						mode = CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGeofence;
				}
			}

			stream.WriteCollection(ids ?? new ReadOnlySet<Int32>(), stream.Write);
			// The mode byte follows the ids; the reader reads it only when the stream allows and
			// otherwise falls back to InsideGeofence.
			stream.Write((Byte)mode);
		}

		/// <summary>
		/// Always writes the version 2 layout, timezone first and minimal interval last, which the
		/// reader picks for any version of 2 or more.
		/// </summary>
		private static void WriteTimeFilter(SerializationStream stream, CoreNotificationTriggerTimeFilterCondition condition)
		{
			stream.Write(condition.TimezoneOlsonId);
			stream.WriteNullableClass(condition.DateCondition, WriteTimeFilterDate);
			stream.WriteNullableClass(condition.TimeCondition, WriteTimeFilterTime);
			stream.WriteNullableClass(condition.DaysCondition, WriteTimeFilterDays);
			stream.Write(condition.NotificationAllowedInterval);
			stream.Write(condition.MinIntervalBetweenEvents);
		}

		private static void WriteTimeFilterDate(SerializationStream stream, CoreNotificationTriggerTimeFilterDateCondition condition)
		{
			stream.Write((Byte)condition.Mode);
			stream.Write(condition.BeginDate);
			stream.Write(condition.EndDate);
		}

		private static void WriteTimeFilterTime(SerializationStream stream, CoreNotificationTriggerTimeFilterTimeCondition condition)
		{
			stream.Write((Byte)condition.Mode);
			stream.Write(condition.BeginTime);
			stream.Write(condition.EndTime);
		}

		/// <summary>
		/// The order must stay IsEnabled, then Monday through Sunday, as ReadTimeFilterDaysV1_2
		/// reads it.
		/// </summary>
		private static void WriteTimeFilterDays(SerializationStream stream, CoreNotificationTriggerTimeFilterDaysCondition condition)
		{
			stream.Write(condition.IsEnabled);
			stream.Write(condition.Monday);
			stream.Write(condition.Tuesday);
			stream.Write(condition.Wednesday);
			stream.Write(condition.Thursday);
			stream.Write(condition.Friday);
			stream.Write(condition.Saturday);
			stream.Write(condition.Sunday);
		}

		private static void WriteActivationFilter(SerializationStream stream, CoreNotificationTriggerActivationFilterCondition condition)
		{
			stream.Write(condition.IsTriggeringOnlyInsideGeofence);
		}
	}
}
