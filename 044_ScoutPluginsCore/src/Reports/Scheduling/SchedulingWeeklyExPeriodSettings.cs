/*
 * Immutable extended weekly settings with a build moment, a period begin and a period end. Each is
 * a WeeklyExPeriodTime pairing a time of day with a day offset from the current Monday. Since
 * nothing can change after construction, Clone returns the same instance.
 */
using System;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Реализация настроек еженедельного расширенного периода
	/// </summary>
	public sealed class SchedulingWeeklyExPeriodSettings : ISchedulingPeriodSettings
	{

		public readonly WeeklyExPeriodTime BuildTime;

		public readonly WeeklyExPeriodTime PeriodBegin;

		public readonly WeeklyExPeriodTime PeriodEnd;

	    public SchedulingWeeklyExPeriodSettings(WeeklyExPeriodTime buildTime, WeeklyExPeriodTime periodBegin, WeeklyExPeriodTime periodEnd)
	    {
	        BuildTime = buildTime;
	        PeriodBegin = periodBegin;
	        PeriodEnd = periodEnd;
	    }

		public ISchedulingPeriodSettings Clone()
		{
			return this;
		}
	}

    /// <summary>
    /// Время периода в котором будет строится отчёт
    /// </summary>
	public struct WeeklyExPeriodTime
	{
		public readonly TimeSpan TimeOfDay;
		/// <summary>
		/// Counted in days from the Monday of the current week. As a short it can also hold
		/// negative values.
		/// </summary>
		public readonly short DaysOffsetFromCurrentMonday;

	    public WeeklyExPeriodTime(TimeSpan timeOfDay, short daysOffsetFromCurrentMonday)
	    {
	        TimeOfDay = timeOfDay;
	        DaysOffsetFromCurrentMonday = daysOffsetFromCurrentMonday;
	    }
	}
}
