/*
 * Header of an adaptively stored fuel series: bounds for the timestamp and fuel steps between
 * neighbouring points, and an optional opened flag shared by all points.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation.Serialization.Standard
{
    internal class TrackFuelEstimationSliceBoundsInfo
    {
        public long TimestampMinChangeMs { get; set; }
        public long TimestampMaxChangeMs { get; set; }
        public double TotalFuelMaxChangeL { get; set; }
        public double TotalFuelMinChangeL { get; set; }
        public bool? IsOpened { get; set; }
    }
}
