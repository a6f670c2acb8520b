/*
 * Settable record for one sensor over a time range, exposed through IRsSensorStatePeriod; it adds
 * an activation count and on and off durations to the textual state, optional location, address
 * and geozone flag.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsGroupedSensorStatePeriod : IRsSensorStatePeriod
    {
        public ushort SensorId { get; set; }
        public string SensorName { get; set; }

        public string SensorStateString { get; set; }

        public DateTimeRange Period { get; set; }
        
        public int ActivationsCount { get; set; }
        public System.TimeSpan OnDuration { get; set; }
        public System.TimeSpan OffDuration { get; set; }

        public Location? Location { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Nullable, so geozone membership can be left unknown for a period.
        /// </summary>
        public bool? IsInsideOfGeozones { get; set; }
    }
}
