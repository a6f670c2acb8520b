using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackStatistics
{
    /// <summary>
    /// Represents track statistics part in OLAP.
    /// </summary>
    public class TrackStatisticsSlice : ISliceData
    {
        /// <summary>
        /// Gets the initial period.
        /// </summary>
        public TrackStatisticsSlicePeriod InitialPeriod
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets track periods in this slice.
        /// </summary>
        public IReadOnlyList<TrackStatisticsSlicePeriod> Periods
        {
            get;
            private set;
        }

        /// <summary>
        /// Create a new TrackStatisticsSlice from the specified initial period and periods.
        /// </summary>
        /// <param name="initialPeriod">Initial period.</param>
        /// <param name="periods">Periods.</param>
        public TrackStatisticsSlice(TrackStatisticsSlicePeriod initialPeriod, IReadOnlyList<TrackStatisticsSlicePeriod> periods)
        {
            // The list is stored as given, without a copy or a null check.
            InitialPeriod = initialPeriod;
            Periods = periods;
        }
    }

    /// <summary>
    /// Represents geofence part in TrackStatisticsSlicePeriod.
    /// </summary>
    public struct TrackStatisticsSliceGeofence
    {
        /// <summary>
        /// Geofence ID.
        /// </summary>
        public readonly int Id;
        /// <summary>
        /// Geofence name.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Create a new TrackStatisticsSliceGeofence for the specified geofence ID and name. 
        /// </summary>
        /// <param name="geofenceId">Geofence ID.</param>
        /// <param name="geofenceName">Geofence name.</param>
        public TrackStatisticsSliceGeofence(int geofenceId, string geofenceName)
        {
            // Name may be null; the struct does not check it.
            Id = geofenceId;
            Name = geofenceName;
        }
    }

    /// <summary>
    /// Represents period in TrackStatisticsSlice.
    /// </summary>
    public class TrackStatisticsSlicePeriod
    {
        /// <summary>
        /// Start of the whole period, which may lie before this slice.
        /// </summary>
        public readonly DateTime BeginTimeUtc;
        /// <summary>
        /// Only the part of the period that falls in this slice.
        /// </summary>
        public readonly DateTimeRange PartRangeUtc;
        public readonly TrackPeriodOlapType PeriodType;
        public readonly bool IsMacro;
        public readonly double MileageKm;
        public readonly double AverageSpeedKmh;
        public readonly double MaximumSpeedKmh;
        public readonly TimeSpan MotorOnDuration;
        public readonly TimeSpan MotorIdleDuration;
        public readonly TimeSpan WorkloadDuration;
        /// <summary>
        /// Optional; null when no position is known.
        /// </summary>
        public readonly Location? FirstLocation;
        public readonly GeocodingOlapAddress? Address;
        public readonly IReadOnlyList<TrackStatisticsSliceGeofence> Geofences;

        /// <summary>
        /// Creates a TrackStatisticsSlicePeriod from the provided values.
        /// </summary>
        public TrackStatisticsSlicePeriod(DateTime beginTimeUtc, DateTimeRange partRangeUtc, TrackPeriodOlapType periodType, bool isMacro,
            double mileageKm, double averageSpeedKmh, double maximumSpeedKmh, TimeSpan motorOnDuration, TimeSpan motorIdleDuration, TimeSpan workloadDuration,
            Location? firstLocation, GeocodingOlapAddress? address, IReadOnlyList<TrackStatisticsSliceGeofence> geofences)
        {
            BeginTimeUtc = beginTimeUtc;
            PartRangeUtc = partRangeUtc;
            PeriodType = periodType;
            IsMacro = isMacro;
            MileageKm = mileageKm;
            AverageSpeedKmh = averageSpeedKmh;
            MaximumSpeedKmh = maximumSpeedKmh;
            MotorOnDuration = motorOnDuration;
            MotorIdleDuration = motorIdleDuration;
            WorkloadDuration = workloadDuration;
            FirstLocation = firstLocation;
            Address = address;
            // Stored as given, without a copy or a null check; the slice fields are read-only
            // after construction.
            Geofences = geofences;
        }
    }
}
