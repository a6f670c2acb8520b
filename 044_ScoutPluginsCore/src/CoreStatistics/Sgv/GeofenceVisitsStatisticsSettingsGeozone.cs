using System;

namespace Scout.Plugins.Core.CoreStatistics.Sgv
{
	/// <summary>
	/// Settings for a geozone
	/// </summary>
	public struct GeofenceVisitsStatisticsSettingsGeozone : IEquatable<GeofenceVisitsStatisticsSettingsGeozone>
	{
		/// <summary>
		/// Id of the geozone
		/// </summary>
		public int GeoZoneId { get; set; }

		/// <summary>
		/// Minimal time after which visit to a geozone of the same type is counted as new visit (counter of visits is incremented by 1)
		/// </summary>
		public TimeSpan MinVisitTime { get; set; }

		/// <summary>
		/// Checks equality with other settings for a geozone
		/// </summary>
		/// <param name="other">Other settings for a geozone</param>
		/// <returns>Whether objects are same</returns>
		public bool Equals(GeofenceVisitsStatisticsSettingsGeozone other)
		{
			// Two settings are equal when both the id and the minimum visit time match.
			return other.GeoZoneId.Equals(this.GeoZoneId) && other.MinVisitTime.Equals(this.MinVisitTime);
		}
	}
}
