/*
 * Immutable holders for the day and time parts of a trigger's time filter and for its unit filter.
 * Each field is readonly and set once by its constructor, and the common reader and writer handle
 * the day and time fields in their declaration order.
 */
using Scout.Infrastructure;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Common
{
	/// <summary>
	/// The enable flag and the seven day flags are read and written in exactly this order,
	/// IsEnabled first and Sunday last.
	/// </summary>
	public class CoreNotificationTriggerTimeFilterDaysCondition
	{
		public readonly bool IsEnabled;
		public readonly bool Monday;
		public readonly bool Tuesday;
		public readonly bool Wednesday;
		public readonly bool Thursday;
		public readonly bool Friday;
		public readonly bool Saturday;
		public readonly bool Sunday;

		public CoreNotificationTriggerTimeFilterDaysCondition(bool isEnabled, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday)
		{
			IsEnabled = isEnabled;
			Monday = monday;
			Tuesday = tuesday;
			Wednesday = wednesday;
			Thursday = thursday;
			Friday = friday;
			Saturday = saturday;
			Sunday = sunday;
		}
	}

	public class CoreNotificationTriggerTimeFilterTimeCondition
	{
		public readonly CoreNotificationTriggerTimeFilterConditionMode Mode;
		public readonly TimeSpan BeginTime;
		public readonly TimeSpan EndTime;

		public CoreNotificationTriggerTimeFilterTimeCondition(CoreNotificationTriggerTimeFilterConditionMode mode, TimeSpan beginTime, TimeSpan endTime)
		{
			Mode = mode;
			BeginTime = beginTime;
			EndTime = endTime;
		}
	}

	public class CoreNotificationTriggerUnitFilterCondition
	{
		public readonly CoreNotificationTriggerUnitFilterConditionMode Mode;
		/// <summary>
		/// In Groups mode these ids are kept positive in memory; the writer negates them on the
		/// wire, and the reader uses the sign to restore Groups mode.
		/// </summary>
		public readonly IReadOnlyList<int> Ids;

		public CoreNotificationTriggerUnitFilterCondition(CoreNotificationTriggerUnitFilterConditionMode mode, IReadOnlyList<int> ids)
		{
			Mode = mode;
			Ids = ids;
		}
	}
}
