/*
 * Smallest and largest change between consecutive points, for timestamps in whole milliseconds and
 * for fuel in litres, stored ahead of each adaptive point list.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints.Serialization.Standard
{
    internal class IxvozoPointSliceBoundsInfo
    {
        public long TimestampMinChangeMs { get; set; }

        public long TimestampMaxChangeMs { get; set; }

        public double TotalFuelMaxChangeL { get; set; }

        public double TotalFuelMinChangeL { get; set; }
    }
}
