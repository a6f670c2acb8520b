/*
 * Plain containers for a built Rdm report: its columns, per-unit message lists, the shared header
 * and the caption strings, which RdmReportReader fills in from a stream.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rdm
{
    public class RdmReportDataSource : IReportDataSource
    {
        public ReportColumnCollection ReportColumns { get; set; }
        /// <summary>
        /// One entry per unit, each holding that unit's device messages.
        /// </summary>
        public RdmReportUnit[] UnitReports { get; set; }
        public ScoutReportHeader Header { get; set; }
        /// <summary>
        /// Filled only when a saved report uses format version 2; a version 1 report leaves it
        /// null.
        /// </summary>
        public RdmReportTitles Titles { get; set; }
    }

    /// <summary>
    /// Caption strings for the report, its per-unit data block and the unit message table columns;
    /// version 2 reads them in an order that differs from this declaration order.
    /// </summary>
    public class RdmReportTitles
    {
        public string ReportTitle { get; set; }
        public string SupportTitle { get; set; }

        public string UnitReportData_Object { get; set; }
        public string UnitReportData_Period { get; set; }
        public string UnitReportData_Period_From { get; set; }
        public string UnitReportData_Period_To { get; set; }
        public string UnitReportData_User { get; set; }

        public string UnitTableHeader_Title { get; set; }
        public string UnitTableHeader_Number { get; set; }
        public string UnitTableHeader_Timestamp { get; set; }
        public string UnitTableHeader_Latitude { get; set; }
        public string UnitTableHeader_Longitude { get; set; }
        public string UnitTableHeader_Speed { get; set; }
        public string UnitTableHeader_Altitude { get; set; }
        public string UnitTableHeader_Course { get; set; }
        public string UnitTableHeader_SatellitesInUse { get; set; }
        public string UnitTableHeader_Sensors { get; set; }

        public string UnitTableStringTooltip { get; set; }
    }
}
