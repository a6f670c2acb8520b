/*
 * Immutable monthly schedule settings made of a build day number and a build time of day. Because
 * both fields are readonly, Clone returns this instance itself.
 */
using System;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Реализация настроек ежемесячного расширенного периода
	/// </summary>
	public sealed class SchedulingMonthlyExPeriodSettings : ISchedulingPeriodSettings
	{
		public readonly int BuildDay;
		public readonly TimeSpan BuildTime;

	    public SchedulingMonthlyExPeriodSettings(int buildDay, TimeSpan buildTime)
	    {
	        BuildTime = buildTime;
	        BuildDay = buildDay;
	    }

		public ISchedulingPeriodSettings Clone()
		{
			return this;
		}
	}
}
