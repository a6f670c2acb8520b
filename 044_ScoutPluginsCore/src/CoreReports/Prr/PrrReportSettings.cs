/*
 * Settings for the road-payment report: a cost value, an array of required geozone requests and a
 * minimum time between visits. It also provides a deep-copy Clone and a factory that builds a
 * default instance.
 */
using System;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Prr
{
	public class PrrReportSettings : IReportSettings
	{
		public double Cost { get; set; }

		public Scout.Plugins.Core.CoreStatistics.Prr.PrrStatisticsGeozoneRequest[] RequiredGeozones { get; set; }

		public TimeSpan MinTimeBetweenVisits { get; set; }

		/// <summary>
		/// Builds a new request object for each geozone, carrying its GeoZoneId and MinVisitTime,
		/// so changing the clone's array or its elements leaves this instance untouched.
		/// </summary>
		public IReportSettings Clone()
		{
			Scout.Plugins.Core.CoreStatistics.Prr.PrrStatisticsGeozoneRequest[] geozones = null;
			if (this.RequiredGeozones != null)
			{
				geozones = new Scout.Plugins.Core.CoreStatistics.Prr.PrrStatisticsGeozoneRequest[this.RequiredGeozones.Length];
				for (int i = 0; i < geozones.Length; i++)
				{
					geozones[i] = new Scout.Plugins.Core.CoreStatistics.Prr.PrrStatisticsGeozoneRequest()
						{
							GeoZoneId = this.RequiredGeozones[i].GeoZoneId,
							MinVisitTime = this.RequiredGeozones[i].MinVisitTime
						};
				}
			}
			else
			{
				// A null array here becomes an empty one in the clone, so cloned settings never
				// carry a null RequiredGeozones.
				geozones = new Scout.Plugins.Core.CoreStatistics.Prr.PrrStatisticsGeozoneRequest[0];
			}

			return new PrrReportSettings
				{
					Cost = Cost,
					MinTimeBetweenVisits = MinTimeBetweenVisits,
					RequiredGeozones = geozones
				};
		}

		/// <summary>
		/// Each read builds a new instance, so callers may change the result without affecting
		/// later defaults.
		/// </summary>
		public static PrrReportSettings Default
		{
			get
			{
				return new PrrReportSettings
					{
						RequiredGeozones = new Scout.Plugins.Core.CoreStatistics.Prr.PrrStatisticsGeozoneRequest[0],
						Cost = 1.53,
						MinTimeBetweenVisits = TimeSpan.Zero
					};
			}
		}
	}
}
