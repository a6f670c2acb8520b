using System;
using System.Diagnostics;

namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    /// <summary>
    /// One fuel level as the sensor gave it, before resampling.
    /// </summary>
    [DebuggerDisplay("{VolumeL} L at {Timestamp}")]
    public struct RawFuelPoint
    {
        public RawFuelPoint(double volumeL, DateTime timestamp, bool isOutlier)
            : this()
        {
            VolumeL = volumeL;
            Timestamp = timestamp;
            IsOutlier = isOutlier;
        }

        public double VolumeL { get; private set; }

        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Set for a reading already known to be an outlier; such readings are not resampled.
        /// </summary>
        public bool IsOutlier { get; private set; }
    }
}
