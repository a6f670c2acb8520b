/*
 * Holds the smallest and largest timestamp change in milliseconds and total-mileage change in
 * kilometres, plus an optional opened flag, as plain settable values.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Standard
{
    internal class TrackMileageSliceBoundsInfo
    {
        public long TimestampMinChangeMs { get; set; }
        public long TimestampMaxChangeMs { get; set; }
        public double TotalMileageMinChangeKm { get; set; }
        public double TotalMileageMaxChangeKm { get; set; }
        public bool? IsOpened { get; set; }
    }
}
