/*
 * Totals for one speed profile: time, km, top speed in km/h and the violations recorded.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	public class RmsStatisticsProfile
	{
		public RmsSpeedProfileInfo SpeedProfile { get; set; }

		public TimeSpan Duration { get; set; }

		public double MileageKm { get; set; }

		public double MaxSpeedKmh { get; set; }

		public RmsStatisticsDefiance[] Defiances { get; set; }
	}
}
