/*
 * Mutable settings holding a begin and an end DateTime. Unlike its sibling settings classes this
 * one is not sealed, and Clone copies both values into a new instance.
 */
using System;

namespace Scout.Plugins.Core.Reports.Scheduling
{

	public class SchedulingNeverPeriodSettings : ISchedulingPeriodSettings
	{
		public DateTime BeginDateTime { get; set; }

		public DateTime EndDateTime { get; set; }

		public ISchedulingPeriodSettings Clone()
		{
			return new SchedulingNeverPeriodSettings { BeginDateTime = BeginDateTime, EndDateTime = EndDateTime };
		}
	}
}
