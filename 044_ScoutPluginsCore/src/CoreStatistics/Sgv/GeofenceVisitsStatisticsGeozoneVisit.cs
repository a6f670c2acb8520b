using Scout.Infrastructure;

namespace Scout.Plugins.Core.CoreStatistics.Sgv
{
    /// <summary>
    /// Represents visit of geozone
    /// </summary>
    public class GeofenceVisitsStatisticsGeozoneVisit
    {
		/// <summary>
		/// Id of the visited geozone (may be 0)
		/// </summary>
		public int GeozoneId { get; set; }

		/// <summary>
		/// Visit number (1 - for the first zone visit, 2 - for second). If visit is incomplete (is spread across two or more chunks), visit numbers will match on all chunks and may be greater, than
		/// actual visit number of this visit
		/// </summary>
		public int NumberOfVisit { get; set; }

        /// <summary>
        /// Time stamp when the visit occurred/started
        /// </summary>
		public DateTimeRange Period { get; set; }

		/// <summary>
		/// Mileage of travel inside the zone visit
		/// </summary>
		public double InnerMileageKm { get; set; }

		/// <summary>
		/// Outer toward period (to the next visit)
		/// </summary>
		public DateTimeRange? PreviousVisitTowardsPeriod { get; set; }

		/// <summary>
		/// Outer toward mileage (to the next visit)
		/// </summary>
		public double? PreviousVisitTowardsMileageKm { get; set; }

		/// <summary>
		/// Out of zone toward period (to the next visit)
		/// </summary>
		public DateTimeRange? OutOfZoneTowardsPeriod { get; set; }

		/// <summary>
		/// Out of zone toward mileage (to the next visit)
		/// </summary>
		public double? OutOfZoneTowardsMileageKm { get; set; }
    }
}
