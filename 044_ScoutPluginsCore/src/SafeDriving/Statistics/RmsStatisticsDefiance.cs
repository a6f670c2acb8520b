/*
 * Describes one violation: its type, period, optional location, address, geozone, speed profile
 * and peak value. The aggregator joins two of these when one ends where the next begins.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using RmsdDefianceType = Scout.Plugins.Core.SafeDriving.Reports.Rmsd.RmsdDefianceType;

namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	public class RmsStatisticsDefiance
	{
		public Guid DefianceId { get; set; }

		public RmsdDefianceType DefianceType { get; set; }

		public DateTimeRange Period { get; set; }

		public Location? Location { get; set; }

		public string Address { get; set; }

		public RmsGeozoneInfo Geozone { get; set; }

		public RmsSpeedProfileInfo SpeedProfile { get; set; }

		public double? MaxValue { get; set; }
	}
}
