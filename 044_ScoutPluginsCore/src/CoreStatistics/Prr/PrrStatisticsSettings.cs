/*
 * Settings for Prr statistics: the minimum time between geozone visits, a cost and the requested
 * geozones, with equality used to tell settings apart.
 */
using Scout.Plugins.Core.Statistics;
using System;

namespace Scout.Plugins.Core.CoreStatistics.Prr
{
	public sealed class PrrStatisticsSettings : IStatisticsSettings, IEquatable<IStatisticsSettings>
	{
		#region Приватные методы

		private static bool CompareGeozonesArrays(PrrStatisticsGeozoneRequest[] arr1, PrrStatisticsGeozoneRequest[] arr2)
		{
			if (arr1 == arr2)
			{
				return true;
			}
			if (arr1 == null || arr2 == null)
			{
				return false;
			}

			if (arr1.Length != arr2.Length)
			{
				return false;
			}

			for (int i = 0; i < arr1.Length; i++)
			{
				// Items are compared by reference, so two arrays holding separately built requests
				// with the same id and visit time still count as unequal.
				if (!ReferenceEquals(arr1[i], arr2[i]))
				{
					return false;
				}
			}

			return true;
		}

		#endregion

		#region IStatisticsSettings

		public bool Equals(IStatisticsSettings other)
		{
			// Null, or settings of any other type, always compare unequal, even before the
			// reference check below.
			var settings = other as PrrStatisticsSettings;

			if (settings == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Cost is compared with exact double equality, so values that differ only by rounding
			// count as different settings.
			return this.MinTimeBetweenGeozonesVisit == settings.MinTimeBetweenGeozonesVisit &&
				this.Cost == settings.Cost &&
				CompareGeozonesArrays(this.GeoZones, settings.GeoZones);
		}

		#endregion

		#region Properties

		public TimeSpan MinTimeBetweenGeozonesVisit { get; set; }

		public PrrStatisticsGeozoneRequest[] GeoZones { get; set; }

		public Double Cost { get; set; }

		#endregion
	}
}
