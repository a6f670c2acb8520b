using System;

namespace Scout.Plugins.Core.CoreStatistics.Sgv
{
    /// <summary>
    /// Geofence visits statistics
    /// </summary>
    public class GeofenceVisitsStatistics : Scout.Plugins.Core.Statistics.IStatistics
    {
        /// <summary>
        /// Duration of motor movement
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Mileage of motor movement
        /// </summary>
        public double MileageKm { get; set; }

        /// <summary>
        /// Collection of statistics related to geozones
        /// </summary>
        public GeofenceVisitsStatisticsGeozone[] Geozones { get; set; }

        /// <summary>
        /// Statistics related to out-of-geozone visits
        /// </summary>
        public GeofenceVisitsStatisticsGeozone OutOfGeozones { get; set; }

        /// <summary>
        /// Visits bypassing the zones
        /// </summary>
		public GeofenceVisitsStatisticsGeozoneVisit[] Visits { get; set; }
    }
}
