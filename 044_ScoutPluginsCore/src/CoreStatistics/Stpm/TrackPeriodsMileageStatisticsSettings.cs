/*
 * Settings for track-period mileage statistics, holding an optional work-time window. Two settings
 * are equal when their work times are both null, the same object, or equal by value. Comparing
 * with null or with any other IStatisticsSettings type gives false.
 */
using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
	public class TrackPeriodsMileageStatisticsSettings : IStatisticsSettings,IEquatable<IStatisticsSettings>,IEquatable<TrackPeriodsMileageStatisticsSettings>
	{
		public TrackPeriodsMileageWorkTimeSettings WorkTime { get; set; }

		public bool Equals(IStatisticsSettings other)
		{
			return Equals(other as TrackPeriodsMileageStatisticsSettings);
		}

		public bool Equals(TrackPeriodsMileageStatisticsSettings other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(WorkTime, other.WorkTime))
			{
				return true;
			}

			if (WorkTime == null || other.WorkTime == null)
			{
				return false;
			}

			return WorkTime.Equals(other.WorkTime);
		}
	}
}
