/*
 * Holds the data behind a custom report: the statistics results, the UTC creation time, the target
 * type text, and a Begin and End time.
 */
using System;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports
{
    public class CustomReportDataSource : IReportDataSource, IReportInfo
    {
        public ICustomReportStatistics[] StatisticsData { get; set; }
        public DateTime CreatedDateUtc { get; set; }
        public string TargetType { get; set; }

        public DateTime Begin { get; set; }

        public DateTime End { get; set; }
    }
}
