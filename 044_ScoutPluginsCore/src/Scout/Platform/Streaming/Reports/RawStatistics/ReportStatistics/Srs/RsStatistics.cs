/*
 * Bundles this statistics kind's results as IStatistics: raw and grouped state periods, per-sensor
 * and per-geofence summaries, and chart data, each held as a settable array.
 */
using Scout.Plugins.Core.Statistics;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsStatistics : IStatistics
    {
        public RsSensorStatePeriod[] SensorStatePeriods { get; set; }
        public RsSensorSummary[] SensorSummaries { get; set; }
        public RsGeofenceSensorSummary[] GeofenceSensorSummaries { get; set; }
        public RsGroupedSensorStatePeriod[] GroupedSensorStatePeriods { get; set; }
        public RsChartSensorData[] ChartSensorDatas { get; set; }
    }
}
