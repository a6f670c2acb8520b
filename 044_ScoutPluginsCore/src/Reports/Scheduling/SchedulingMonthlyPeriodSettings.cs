/*
 * Mutable monthly settings with a build day and a build time. Clone returns a new instance
 * carrying both values, so the copy can be edited on its own.
 */
using System;


namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Реализация настроек ежемесячного периода
	/// </summary>
	public sealed class SchedulingMonthlyPeriodSettings : ISchedulingPeriodSettings
	{
		public int BuildDay { get; set; }
		public TimeSpan BuildTime { get; set; }

		public ISchedulingPeriodSettings Clone()
		{
			return new SchedulingMonthlyPeriodSettings { BuildDay = BuildDay, BuildTime = BuildTime };
		}
	}
}
