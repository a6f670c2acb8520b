/*
 * Mutable daily schedule settings holding only the build time. Clone copies it into a new
 * instance, so edits to the copy leave the source unchanged.
 */
using System;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Реализация настроек ежедневного периода
	/// </summary>
	public sealed class SchedulingDailyPeriodSettings : ISchedulingPeriodSettings
	{
		public TimeSpan BuildTime { get; set; }

		public ISchedulingPeriodSettings Clone()
		{
			return new SchedulingDailyPeriodSettings { BuildTime = BuildTime };
		}
	}
}
