/*
 * Time spent in one speed band; the aggregator sums Duration by truncated MinSpeed.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	public class RmsStatisticsSpeedRange
	{
		public TimeSpan Duration { get; set; }

		public double MinSpeed { get; set; }

		public double MaxSpeed { get; set; }
	}
}
