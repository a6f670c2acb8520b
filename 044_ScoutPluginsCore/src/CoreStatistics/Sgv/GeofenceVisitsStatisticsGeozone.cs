namespace Scout.Plugins.Core.CoreStatistics.Sgv
{
    using Scout.Infrastructure.Serialization;

    /// <summary>
    /// Represents aggregated geofence visits for a zone
    /// </summary>
    public class GeofenceVisitsStatisticsGeozone
    {
		/// <summary>
		/// Id of geofence
		/// </summary>
		public int GeozoneId { get; set; }

        /// <summary>
        /// Visits of a geofence
        /// </summary>
		public GeofenceVisitsStatisticsGeozoneVisit[] Visits { get; set; }
    }
}
