/*
 * Holds one safe-driving statistics result: entries per speed profile, an overall summary, time
 * per speed band, and whether data was present.
 */
using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	public class RmsStatistics : IStatistics
	{
		public static readonly Guid StatisticsId = CoreStatistics.CoreStatisticsId.SafeDriving;

		public RmsStatisticsProfile[] Profiles { get; set; }

		public RmsStatisticsProfile Summary { get; set; }

		public RmsStatisticsSpeedRange[] SpeedRanges { get; set; }

		public bool HasData { get; set; }
	}
}
