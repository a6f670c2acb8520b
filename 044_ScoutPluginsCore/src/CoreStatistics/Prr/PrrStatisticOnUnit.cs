/*
 * Holds one unit's mileage split between payment and remaining roads, with the share of each and
 * the cost. All values are stored as assigned, and nothing here computes them.
 */
using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Prr
{
	public sealed class PrrStatisticOnUnit : IStatistics
	{
		public Int32 UnitId { get; set; }

		public Double MileageOnPaymentRoad { get; set; }

		public Double MileageOnRemainingRoad { get; set; }

		public Double Mileage { get; set; }

		public Double PersentMileageOnPaymentRoad { get; set; }

		public Double PersentMileageOnRemainingRoad { get; set; }

		public Double Cost { get; set; }
	}
}
