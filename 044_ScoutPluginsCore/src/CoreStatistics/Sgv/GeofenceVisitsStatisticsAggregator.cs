/*
 * Merges geofence visit statistics chunks, in list order, into one result. Mileage and duration
 * are summed, and the flat Visits arrays are concatenated. Per-geozone and out-of-geozone visits
 * are collected and renumbered with one running counter per geozone id, where id 0 stands for
 * outside any geozone. NumberOfVisit is written onto the visit objects of the input chunks
 * themselves.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Sgv
{
    /// <summary>
    /// Class is capable of aggregating geofence visits statistics
    /// </summary>
    public class GeofenceVisitsStatisticsAggregator : IStatisticsAggregator
    {
        /// <summary>
        /// Aggregate statistics in the <paramref name="statisticsChunks"/>.
        /// </summary>
        /// <param name="statisticsChunks">Statistics to aggregate</param>
        /// <returns>Aggregated geofence visits statistics</returns>
        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if (statisticsChunks == null)
            {
                return null;
            }

            if (statisticsChunks.Count == 0)
            {
                return null;
            }

            // A single chunk is returned as it is, without renumbering, or null if it is not
            // geofence visit statistics.
            if (statisticsChunks.Count == 1)
            {
                return statisticsChunks[0] as GeofenceVisitsStatistics;
            }

			double mileageKm = 0;
			var duration = TimeSpan.Zero;
			// Visits of the previous chunk that ran past a date change, keyed by geozone id, used
			// when numbering this chunk's visits that start at midnight.
			var prevChunkLastDayLastGeofenceVisit = new System.Collections.Generic.Dictionary<int, GeofenceVisitsStatisticsGeozoneVisit>();
			var lastDayLastGeofenceVisit = new System.Collections.Generic.Dictionary<int, GeofenceVisitsStatisticsGeozoneVisit>();
			var geofenceVisits = new List<GeofenceVisitsStatisticsGeozoneVisit>();
			var outOfGeozones = new List<GeofenceVisitsStatisticsGeozoneVisit>();
			var geozones = new Dictionary<int, List<GeofenceVisitsStatisticsGeozoneVisit>>();
			var geozoneIdToVisitCount = new Dictionary<int, int>();
			// The out-of-geozone branch indexes the counter for id 0 directly, so it must exist
			// before the loop. Real geozones get their counter, starting at 1, when first seen.
			geozoneIdToVisitCount[0] = 1;

			foreach (var aggregatedStatistics in statisticsChunks)
			{
				var geofenceVisitsStatistics = aggregatedStatistics as GeofenceVisitsStatistics;
				if (geofenceVisitsStatistics != null)
				{
					mileageKm += geofenceVisitsStatistics.MileageKm;
					duration = duration + geofenceVisitsStatistics.Duration;
					if (geofenceVisitsStatistics.Visits != null)
					{
						geofenceVisits.AddRange(geofenceVisitsStatistics.Visits);
					}

					// A null Geozones array counts as empty. A geozone with null Visits is skipped
					// and gets no counter or output entry.
					foreach (var geozone in geofenceVisitsStatistics.Geozones ?? new GeofenceVisitsStatisticsGeozone[0])
					{
						if ((geozone != null) && (geozone.Visits != null))
						{
							List<GeofenceVisitsStatisticsGeozoneVisit> visits;
							if (!geozones.TryGetValue(geozone.GeozoneId, out visits) || (visits == null))
							{
								visits = new List<GeofenceVisitsStatisticsGeozoneVisit>();
								geozones[geozone.GeozoneId] = visits;
								geozoneIdToVisitCount[geozone.GeozoneId] = 1;
							}

							foreach (var visit in geozone.Visits)
							{
								// Example: chunk 1 has visit number 3 of a geozone, running from
								// 23:00 to 00:00 the next day. In chunk 2, a visit of that geozone
								// beginning at 00:00 takes number 3 and the counter is not
								// advanced, so the next new visit is 4.
								if (visit.Period.Begin.TimeOfDay == TimeSpan.Zero && prevChunkLastDayLastGeofenceVisit.ContainsKey(geozone.GeozoneId))
								{
									visit.NumberOfVisit = prevChunkLastDayLastGeofenceVisit[geozone.GeozoneId].NumberOfVisit;
								}
								else
								{
									visit.NumberOfVisit = geozoneIdToVisitCount[geozone.GeozoneId];
									geozoneIdToVisitCount[geozone.GeozoneId]++;
								}

								// Only visits whose end date is later than their start date are
								// remembered for matching in the next chunk.
								if (visit.Period.End.Date > visit.Period.Begin.Date)
								{
									lastDayLastGeofenceVisit[geozone.GeozoneId] = visit;
								}

								visits.Add(visit);
							}
						}
					}

					if ((geofenceVisitsStatistics.OutOfGeozones != null) && (geofenceVisitsStatistics.OutOfGeozones.Visits != null))
					{
						foreach (var visit in geofenceVisitsStatistics.OutOfGeozones.Visits)
						{
							// this visit is returned in previous chunk data
							if (visit.Period.Begin.TimeOfDay == TimeSpan.Zero && prevChunkLastDayLastGeofenceVisit.ContainsKey(0))
							{
								visit.NumberOfVisit = prevChunkLastDayLastGeofenceVisit[0].NumberOfVisit;
							}
							else
							{
								visit.NumberOfVisit = geozoneIdToVisitCount[0];
								geozoneIdToVisitCount[0]++;
							}

							// in new chunk this visit is over it may be returned in next sub-statistics
							if (visit.Period.End.Date > visit.Period.Begin.Date)
							{
								lastDayLastGeofenceVisit[0] = visit;
							}

							outOfGeozones.Add(visit);
						}
					}

					// prepare for next chunk
					prevChunkLastDayLastGeofenceVisit = lastDayLastGeofenceVisit;
					// A fresh map keeps the next chunk's entries out of the map just handed over,
					// so continuations are matched only against the chunk right before. Chunks of
					// other types skip this swap and leave the chain intact.
					lastDayLastGeofenceVisit = new Dictionary<int, GeofenceVisitsStatisticsGeozoneVisit>(); 
				}
			}

			var geozonesStatistics = new List<GeofenceVisitsStatisticsGeozone>();
			foreach (var record in geozones)
			{
				var visits = record.Value;

				if (visits != null)
				{
					geozonesStatistics.Add(new GeofenceVisitsStatisticsGeozone
					{
						GeozoneId = record.Key,
						Visits = visits.ToArray()
					});
				}
			}

			// OutOfGeozones is always present with id 0, holding an empty array when no chunk had
			// out-of-geozone visits.
			return new GeofenceVisitsStatistics
				   {
					   MileageKm = mileageKm,
					   Duration = duration,
					   OutOfGeozones = new GeofenceVisitsStatisticsGeozone
					   {
						   GeozoneId = 0,
						   Visits = outOfGeozones.ToArray()
					   },
					   Visits = geofenceVisits.ToArray(),
					   Geozones = geozonesStatistics.ToArray()
				   };
        }
    }
}
