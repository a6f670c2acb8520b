/*
 * Asks for one geozone to be counted, with its minimum visit time.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics.Prr
{
	public sealed class PrrStatisticsGeozoneRequest
	{
		public Int32 GeoZoneId { get; set; }

		public TimeSpan MinVisitTime { get; set; }
	}
}
