/*
 * Describes one sensor state over a time range, with its boolean and text state, optional
 * location, speed, address and geozone flag; Clone copies it by passing every property back
 * through the full constructor.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsSensorStatePeriod : IRsSensorStatePeriod
    {
        /// <summary>
        /// The arguments come in a different order from the property list: location, geozone flag,
        /// speed and address sit between period and state, and speed is stored in SpeedKmh.
        /// </summary>
        public RsSensorStatePeriod(ushort sensorId, string sensorName, DateTimeRange period, Location? location, bool? isInsideOfGeozones, double? speed, string address,
            bool sensorState, string sensorStateString)
        {
            SensorId = sensorId;
            SensorName = sensorName;
            Period = period;
            Location = location;
            SpeedKmh = speed;
            Address = address;
            IsInsideOfGeozones = isInsideOfGeozones;
            SensorState = sensorState;
            SensorStateString = sensorStateString;
        }

        /// <summary>
        /// Leaves every property at its default, for callers that fill properties one by one.
        /// </summary>
        public RsSensorStatePeriod() { }

        public ushort SensorId { get; set; }
        public string SensorName { get; set; }
        public DateTimeRange Period { get; set; }
        public string Address { get; set; }
        public bool? IsInsideOfGeozones { get; set; }
        public Location? Location { get; set; }

        public double? SpeedKmh { get; set; }

        public string SensorStateString { get; set; }

        public bool SensorState { get; set; }

        public RsSensorStatePeriod Clone()
        {
            // A property added to this class must also be passed here, or clones will silently
            // lose its value.
            return new RsSensorStatePeriod(SensorId, SensorName, Period, Location, IsInsideOfGeozones, SpeedKmh,
                Address, SensorState, SensorStateString);
        }
    }
}
