/*
 * Carries the smallest and largest millisecond gap between consecutive period part ends, as
 * computed by the standard writer.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization.Standard
{
    internal class TrackMotorPeriodSliceBoundsInfo
    {
        public long TimestampMinChangeMs { get; set; }
        public long TimestampMaxChangeMs { get; set; }
    }
}
