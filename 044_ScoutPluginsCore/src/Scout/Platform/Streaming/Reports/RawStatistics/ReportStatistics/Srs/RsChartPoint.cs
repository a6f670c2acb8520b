/*
 * Holds one timestamped numeric chart sample; both values are set once by the constructor and are
 * read-only from outside.
 */
using System;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public class RsChartPoint
    {
        public DateTime Timestamp { get; private set;}
        public double Value { get; private set;}

        public RsChartPoint(DateTime timestamp, double value)
        {
            Timestamp = timestamp;
            Value = value;
        }
    }
}
