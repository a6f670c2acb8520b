/*
 * Holds the choices for this statistics kind, including selected sensors, sensor type and name
 * filters, geofences, grouping interval and analog chart visibility, and compares two settings
 * member by member.
 */
using System;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsStatisticsSettings : IStatisticsSettings, IEquatable<IStatisticsSettings>
    {
        /// <summary>
        /// A fresh instance has no sensor or geofence lists, no grouping interval and hidden analog
        /// charts, and is marked IsDefault.
        /// </summary>
        public RsStatisticsSettings()
        {
            Sensors = null;
            GeofenceIds = null;
            IsDefault = true;
            GroupedStatesInterval = null;
            IsAnalogChartsVisible = false;
        }

        public bool IsSingleUnitSelected { get; set; }

        public ushort[] Sensors { get; set; }

        public SensorType? SelectedSensorType { get; set; }
        public string NameFilter { get; set; }

        public int[] GeofenceIds { get; set; }

        public bool IsDefault { get; set; }

        public TimeSpan? GroupedStatesInterval { get; set; }

        public bool IsAnalogChartsVisible { get; set; }

        public bool Equals(IStatisticsSettings other)
        {
            // Any argument that is not RsStatisticsSettings becomes null through the as cast, so
            // the comparison returns false.
            return Equals(other as RsStatisticsSettings);
        }

        bool Equals(RsStatisticsSettings other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The two arrays are compared by reference, so separate arrays with equal contents
            // count as different settings, while nullable members compare equal when both are
            // null.
            return Sensors == other.Sensors && GeofenceIds == other.GeofenceIds && IsDefault == other.IsDefault &&
                   GroupedStatesInterval == other.GroupedStatesInterval && IsAnalogChartsVisible == other.IsAnalogChartsVisible &&
                   IsSingleUnitSelected == other.IsSingleUnitSelected && SelectedSensorType == other.SelectedSensorType &&
                   NameFilter == other.NameFilter;
        }
    }
}
