/*
 * Holds the ranges a track micro-period slice declares before its compact period list: the
 * smallest and largest period-end change in milliseconds, and the latitude, longitude and altitude
 * ranges.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods.Serialization.Standard
{
    internal class TrackMicroPeriodSliceBoundsInfo
    {
        public long TimestampMinChangeMs { get; set; }
        public long TimestampMaxChangeMs { get; set; }

        public double LatitudeMin { get; set; }
        public double LatitudeMax { get; set; }

        public double LongitudeMin { get; set; }
        public double LongitudeMax { get; set; }

        public double AltitudeMin { get; set; }
        public double AltitudeMax { get; set; }
    }
}
