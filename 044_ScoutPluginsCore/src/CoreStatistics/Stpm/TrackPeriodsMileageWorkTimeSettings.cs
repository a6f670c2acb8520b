/*
 * An optional daily work-time window given by begin and end times of day. Two windows are equal
 * when both times match, and null never equals an instance.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
	public class TrackPeriodsMileageWorkTimeSettings : IEquatable<TrackPeriodsMileageWorkTimeSettings>
	{
		public TimeSpan BeginTimeOfDay { get; set; }
		public TimeSpan EndTimeOfDay { get; set; }

		public bool Equals(TrackPeriodsMileageWorkTimeSettings other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (other == null)
			{
				return false;
			}

			return BeginTimeOfDay.Equals(other.BeginTimeOfDay) && EndTimeOfDay.Equals(other.EndTimeOfDay);
		}
	}
}
