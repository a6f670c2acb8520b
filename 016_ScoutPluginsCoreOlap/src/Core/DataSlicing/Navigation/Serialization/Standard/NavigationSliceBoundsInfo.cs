using System;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation.Serialization.Standard
{
    /// <summary>
    /// Property set configuration of boundary navigation points.
    /// </summary>
    internal class NavigationSliceBoundsInfo
    {
        /// <summary>
        /// Minimum bound for timestamp change.
        /// </summary>
        public Int64 TimestampMinChangeMs { get; set; }
        /// <summary>
        /// Maximum bound for timestamp change.
        /// </summary>
        public Int64 TimestampMaxChangeMs { get; set; }
        /// <summary>
        /// Minimum bound for latitude change.
        /// </summary>
        public Double LatitudeMinChange { get; set; }
        /// <summary>
        /// Maximum bound for latitude change.
        /// </summary>
        public Double LatitudeMaxChange { get; set; }
        /// <summary>
        /// Minimum bound for longitude change.
        /// </summary>
        public Double LongitudeMinChange { get; set; }
        /// <summary>
        /// Maximum bound for longitude change.
        /// </summary>
        public Double LongitudeMaxChange { get; set; }
        /// <summary>
        /// Minimum bound for altitude change.
        /// </summary>
        public Double AltitudeMinChange { get; set; }
        /// <summary>
        /// Maximum bound for altitude change.
        /// </summary>
        public Double AltitudeMaxChange { get; set; }
        /// <summary>
        /// Minimum bound for satellites count.
        /// </summary>
        public Int32 SatellitesCountMin { get; set; }
        /// <summary>
        /// Maximum bound for satellites count.
        /// </summary>
        public Int32 SatellitesCountMax { get; set; }
        /// <summary>
        /// Minimum bound for speed.
        /// </summary>
        public Double SpeedMinKmh { get; set; }
        /// <summary>
        /// Maximum bound for speed.
        /// </summary>
        public Double SpeedMaxKmh { get; set; }
        /// <summary>
        /// Indicates whether navigation system is constant or not.
        /// </summary>
        public Boolean NavigationSystemTypeIsConstant { get; set; }
        /// <summary>
        /// Navigation system.
        /// </summary>
        public NavigationSystemType NavigationSystemType { get; set; }
        /// <summary>
        /// Indicates whether hardware validation is constant or not.
        /// </summary>
        public Boolean HardwareValidationIsConstant { get; set; }
        /// <summary>
        /// Hardware validation.
        /// </summary>
        public Boolean? HardwareValidation { get; set; }
    }
}
