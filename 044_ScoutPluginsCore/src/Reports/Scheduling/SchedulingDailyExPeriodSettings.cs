/*
 * Immutable settings for an extended daily schedule. They hold the time of day a report is built,
 * plus a period begin and a period end, each given as a time of day on a DailyExPeriodDay.
 */
using System;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Реализация настроек ежедневного (одного дня) расширенного периода
	/// </summary>
	public sealed class SchedulingDailyExPeriodSettings: ISchedulingPeriodSettings
	{

		public readonly TimeSpan BuildTime;

		public readonly TimeSpan PeriodBeginTime;
		public readonly DailyExPeriodDay PeriodBeginDay;
		
        public readonly TimeSpan PeriodEndTime;
		public readonly DailyExPeriodDay PeriodEndDay;

	    public SchedulingDailyExPeriodSettings(
	        TimeSpan buildTime,
            TimeSpan periodBeginTime,
            DailyExPeriodDay periodBeginDay,
            TimeSpan periodEndTime,
            DailyExPeriodDay periodEndDay)
	    {
	        BuildTime = buildTime;
	        PeriodBeginTime = periodBeginTime;
	        PeriodBeginDay = periodBeginDay;
	        PeriodEndTime = periodEndTime;
	        PeriodEndDay = periodEndDay;
	    }

		/// <summary>
		/// Every field is readonly, so the same instance is handed back instead of a copy.
		/// </summary>
		public ISchedulingPeriodSettings Clone()
		{
			return this;
		}
	}
}
