/*
 * Records one unit's pass over a road geofence between two dates, with its mileage and cost, all
 * stored exactly as assigned.
 */
using Scout.Plugins.Core.Statistics;
using System;

namespace Scout.Plugins.Core.CoreStatistics.Prr
{
	public class PrrStatisticOnRoad : IStatistics
	{
		public string RoadName { get; set; }

		public Int32 GeofenceId { get; set; }

		public DateTime BeginDate { get; set; }

		public DateTime EndDate { get; set; }

		public Int32 UnitId { get; set; }

		public Double Mileage { get; set; }

		public Double Cost { get; set; }
	}
}
