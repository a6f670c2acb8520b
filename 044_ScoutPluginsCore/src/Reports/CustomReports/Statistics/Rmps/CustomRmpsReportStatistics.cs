/*
 * Statistics payload for the MovementAndParkingsSummary statistic type, identified by a fixed
 * StatisticTypeId. It carries a header, per-unit errors and a driver name, of which
 * CustomRmpsReportWriter writes only DriverName.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmps
{
    public class CustomRmpsReportStatistics : ICustomReportStatistics
    {
        public Guid StatisticTypeId => CoreStatisticsId.MovementAndParkingsSummary;

        public IReadOnlyList<CustomReportTargetErrorInfo> UnitsError { get; set; }

        /// <summary>
        /// Report header parameters.
        /// </summary>

        public CustomReportHeader Header { get; set; }

        /// <summary>
        /// Driver name.
        /// </summary>
        public string DriverName { get; set; }
    }
}
