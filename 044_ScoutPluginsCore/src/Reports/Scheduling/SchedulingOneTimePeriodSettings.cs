/*
 * One-time schedule settings holding the moment to build and the begin and end of the covered
 * range.
 */
using System;

namespace Scout.Plugins.Core.Reports.Scheduling
{
	/// <summary>
	/// Реализация настроек единовременного периода
	/// </summary>
	public sealed class SchedulingOneTimePeriodSettings : ISchedulingPeriodSettings
	{
		public DateTime BuildDateTime { get; set; }
		public DateTime BeginDateTime { get; set; }
		public DateTime EndDateTime { get; set; }

		/// <summary>
		/// Returns a fresh instance with all three DateTime values copied, so later changes to
		/// either object do not reach the other.
		/// </summary>
		public ISchedulingPeriodSettings Clone()
		{
			return new SchedulingOneTimePeriodSettings
			{
				BeginDateTime = BeginDateTime,
				BuildDateTime = BuildDateTime,
				EndDateTime = EndDateTime
			};
		}
	}
}
