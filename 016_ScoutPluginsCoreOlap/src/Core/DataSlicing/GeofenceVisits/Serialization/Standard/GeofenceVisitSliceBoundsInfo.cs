/*
 * Holds the minimum and maximum visit timestamps in milliseconds for adaptive encoding.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits.Serialization.Standard
{
    internal class GeofenceVisitSliceBoundsInfo
    {
        public long TimestampMinMs { get; set; }

        public long TimestampMaxMs { get; set; }
    }
}
