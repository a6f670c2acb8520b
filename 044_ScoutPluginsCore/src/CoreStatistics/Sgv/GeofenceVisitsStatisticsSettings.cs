using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sgv
{
	/// <summary>
	/// Settings for building geofence visits statistics
	/// </summary>
	public class GeofenceVisitsStatisticsSettings : IStatisticsSettings, IEquatable<IStatisticsSettings>, IEquatable<GeofenceVisitsStatisticsSettings>
	{
		/// <summary>
		/// Minimum time between same geozones visits - in other word it's max time that can be spent out of geozone of the same type which is being visited
		/// </summary>
		public TimeSpan MinTimeBetweenSameGeoZoneVisit { get; set; }

		/// <summary>
		/// Flag means that all visits without parkings would be removed from the result <see cref="GeofenceVisitsStatistics"/> object.
		/// </summary>
		public bool ExcludeVisitsWithoutParkings { get; set; }

		/// <summary>
		/// Collection of geozone settings, related to particular geozone
		/// </summary>
		public GeofenceVisitsStatisticsSettingsGeozone[] Geozones { get; set; }

		/// <summary>
		/// <see cref="GeofenceVisitsStatisticsSettings"/> contents equality check method
		/// </summary>
		/// <param name="other">Object to compare to</param>
		/// <returns>Whether the settings are equal</returns>
		public bool Equals(IStatisticsSettings other)
		{
			// Settings of any other type, or null, are not equal.
			return other is GeofenceVisitsStatisticsSettings && this.Equals((GeofenceVisitsStatisticsSettings)other);
		}

		/// <summary>
		/// <see cref="GeofenceVisitsStatisticsSettings"/> contents equality check method
		/// </summary>
		/// <param name="other">Object to compare to</param>
		/// <returns>Whether the settings are equal</returns>
		public bool Equals(GeofenceVisitsStatisticsSettings other)
		{
			if (other == null)
			{
				return false;
			}

			// This is a reference check that returns early for the same instance.
			if (this == other)
			{
				return true;
			}

			if (!this.MinTimeBetweenSameGeoZoneVisit.Equals(other.MinTimeBetweenSameGeoZoneVisit))
			{
				return false;
			}

			if (!this.ExcludeVisitsWithoutParkings.Equals(other.ExcludeVisitsWithoutParkings))
			{
				return false;
			}

			// The same array, or both null, counts as equal once the scalar fields match.
			if (this.Geozones == other.Geozones)
			{
				return true;
			}

			// Null and an empty array are not equal.
			if (this.Geozones == null || other.Geozones == null)
			{
				return false;
			}

			if (this.Geozones.Length != other.Geozones.Length)
			{
				return false;
			}

			// The geozones must match pair by pair in the same order; the same entries in a
			// different order count as different.
			for (int i = 0; i < this.Geozones.Length && i < other.Geozones.Length; ++i)
			{
				if (!this.Geozones[i].Equals(other.Geozones[i]))
				{
					return false;
				}
			}

			return true;
		}
	}
}
