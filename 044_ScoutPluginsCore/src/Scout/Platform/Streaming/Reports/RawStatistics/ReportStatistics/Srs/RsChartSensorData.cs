/*
 * Groups one sensor's chart samples with its number, its name and its upper and lower threshold
 * values, all freely settable.
 */
namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsChartSensorData
    {
        public ushort UniversalSensorNumber { get; set; }
        public string SensorName { get; set; }
        public double UpperThreshold { get; set; }
        public double LowerThreshold { get; set; }
        public RsChartPoint[] ChartPoints { get; set; }
    }
}
