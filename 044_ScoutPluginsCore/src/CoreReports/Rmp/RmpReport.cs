/*
 * Holds the settings, caption strings and report wrapper for this report type. The settings carry
 * only a time format, and the titles class is a flat bag of strings. RmpReport exposes an
 * RmpReportDataSource both directly and through IDataSourceReport.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmp
{
    using Scout.Plugins.Core.Reports;

    public class RmpReportSettings : IReportSettings
    {
        /// <summary>
        /// Defaults to HoursMinutesSeconds, so settings built without an explicit format match the
        /// default template in RmpReportDescriptor.
        /// </summary>
        public RmpReportSettings()
        {
            this.TimeFormat = TimeFormat.HoursMinutesSeconds;
        }

        public TimeFormat TimeFormat { get; set; }

        /// <summary>
        /// Builds a new instance and copies TimeFormat, the only state, so changing the clone
        /// leaves the original untouched.
        /// </summary>
        public IReportSettings Clone()
        {
            return new RmpReportSettings
            {
                TimeFormat = this.TimeFormat
            };
        }
    }

    /// <summary>
    /// Contains only string properties. The prefix of each name groups it by the part of the report
    /// it labels, such as unit data, day period headers, the day footer and the summary.
    /// </summary>
    public class RmpReportTitles
    {
        public string ReportTitle { get; set; }
        public string SupportTitle { get; set; }

        public string UnitReportData_Object { get; set; }
        public string UnitReportData_Period { get; set; }
        public string UnitReportData_Period_From { get; set; }
        public string UnitReportData_Period_To { get; set; }
        public string UnitReportData_User { get; set; }

        public string UnitDayPeriodsHeader_Title { get; set; }
        public string UnitDayPeriodsHeader_Number { get; set; }
        public string UnitDayPeriodsHeader_Action { get; set; }
        public string UnitDayPeriodsHeader_BeginDateTime { get; set; }
        public string UnitDayPeriodsHeader_EndDateTime { get; set; }
        public string UnitDayPeriodsHeader_Duration { get; set; }
        public string UnitDayPeriodsHeader_EngineIdleDuration { get; set; }
        public string UnitDayPeriodsHeader_EngineActiveWorkDuration { get; set; }
        public string UnitDayPeriodsHeader_Address { get; set; }
        public string UnitDayPeriodsHeader_AverageSpeed { get; set; }
        public string UnitDayPeriodsHeader_Mileage { get; set; }

        public string UnitDayReportFooter_Total { get; set; }

        public string UnitReportSummary_TotalTime { get; set; }
        public string UnitReportSummary_TotalStopTime { get; set; }
        public string UnitReportSummary_MoveTime { get; set; }
        public string UnitReportSummary_BreakTime { get; set; }
        public string UnitReportSummary_EngineOnTime { get; set; }
        public string UnitReportSummary_EngineIdleTime { get; set; }
        public string UnitReportSummary_EngineActiveWorkTime { get; set; }
        public string UnitReportSummary_Mileage { get; set; }
        public string UnitReportSummary_BreakMileage { get; set; }
        public string UnitReportSummary_AverageSpeed { get; set; }
        public string UnitReportSummary_MaxSpeed { get; set; }
        public string UnitReportSummary_FuelSpent { get; set; }

        public string UnitDayTooltip { get; set; }
        public string UnitDayPeriodsHeader_Latitude { get; set; }
        public string UnitDayPeriodsHeader_Longitude { get; set; }
    }

    public class RmpReport : IDataSourceReport
    {
        /// <summary>
        /// Leaves DataSource null until it is set through the property.
        /// </summary>
        public RmpReport() 
        { 
        }

        public RmpReport(RmpReportDataSource dataDataSource)
        {
            this.DataSource = dataDataSource;
        }

        public RmpReportDataSource DataSource { get; set; }

        IReportDataSource IDataSourceReport.DataSource
        {
            get { return this.DataSource; }
            // Casts with as, so assigning any IReportDataSource that is not an RmpReportDataSource
            // stores null rather than throwing.
            set { this.DataSource = value as RmpReportDataSource; }
        }
    }
}
