/*
 * Holds the data shapes for a fuel report built from a data source. RfdReport pairs a typed data
 * source with per-unit event arrays. The data source carries the header, columns, titles, display
 * flags and one RfdReportUnit per unit. Each RfdReportUnit holds its event rows as
 * RfdReportFuelEvent, chart bytes, and summary, consumption, estimate and hourly-rate figures,
 * nearly all kept as strings. Per-unit chart lists sit in a separate data-contract type that
 * writes only non-default members.
 */
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rfd
{
    /// <summary>
    /// Report model. It holds the data source to show, plus per-unit event arrays in Units, whose
    /// type differs from the RfdReportUnit rows inside the data source.
    /// </summary>
    public class RfdReport : IDataSourceReport
    {
        public RfdReportDataSource DataSource { get; set; }
        public RfdUnit[] Units { get; set; }

        #region IDataSourceReport Members
        /// <summary>
        /// This explicit implementation lets callers of the interface reach the typed property. The
        /// setter casts with as, so a data source that is not an RfdReportDataSource leaves
        /// DataSource null rather than throwing.
        /// </summary>
        IReportDataSource IDataSourceReport.DataSource
        {
            get { return DataSource; }
            set { DataSource = value as RfdReportDataSource; }
        }
        #endregion IDataSourceReport Members
    }

    public class RfdReportDataSource : IReportDataSource
    {
        public ScoutReportHeader Header { get; set; }
        public ReportColumnCollection ReportColumns { get; set; }
        public RfdReportUnit[] UnitsReports { get; set; }
        public RfdReportTitles Titles { get; set; }
        /// <summary>
        /// These are independent display switches. RfdReportSettings has flags with the same three
        /// names.
        /// </summary>
        public bool NeedShowCharts { get; set; }
        public bool ShowDetailedConsumption { get; set; }
        public bool ShowCorrectionVolume { get; set; }
    }

    /// <summary>
    /// Per-unit chart list for data-contract serialization. Because EmitDefaultValue is false, a
    /// UnitId of 0 or a null Charts array is omitted from the output instead of being written.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class RfdReportUnitChartCollection
    {
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public int UnitId { get; set; }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public ChartInfo[] Charts { get; set; }
    }

    /// <summary>
    /// One row of a unit's event table. Time and volume each exist twice: as a string (DateTime,
    /// Volume) and as a typed member (DateTimeValue, VolumeValue).
    /// </summary>
    public class RfdReportFuelEvent
    {
        public string EventName { get; set; }
        public string EventType { get; set; }
        public string Before { get; set; }
        public string DateTime { get; set; }
        /// <summary>
        /// The type name must be fully qualified here, because inside this class the name DateTime
        /// refers to the string property declared above.
        /// </summary>
        public System.DateTime DateTimeValue { get; set; }
        public string After { get; set; }
        public string Volume { get; set; }
        public double VolumeValue { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Coordinates are kept as strings, like most members here.
        /// </summary>
        public string LatitudeValue { get; set; }
        public string LongitudeValue { get; set; }
    }

    /// <summary>
    /// Per-unit section of the report. Its figures fall into groups, each led by a visibility mark:
    /// summary, totals by activity, estimates and hourly rates. Nearly every figure is a string.
    /// </summary>
    public class RfdReportUnit
    {
        public string UnitTitle { get; set; }
        public string FuelSensorTitle { get; set; }
        public int UnitId { get; set; }
        public RfdReportFuelEvent[] FuelEvents { get; set; }
        public byte[] FuelLevelCharts { get; set; }

        public RfdReportUnitSummaryVisibilityMark SummaryVisibilityMark { get; set; }
        public RfdReportUnitShortSummaryVisibilityMark ShortSummaryVisibilityMark { get; set; }
        public string FuelSpent { get; set; }
        public string FuelConsumptionEstimateL { get; set; }
        public string BeginVolume { get; set; }
        public string EndVolume { get; set; }
        public string MinVolume { get; set; }
        public string MaxVolume { get; set; }
        public string FillingsUpVolume { get; set; }
        public string FillingsDownVolume { get; set; }
        public string FuelingsCount { get; set; }
        public string DefuelingsCount { get; set; }
        public string AverageSpeedKmh { get; set; }
        public string TotalMileageKm { get; set; }
        public string FuelEngineHourConsumptionEstimateLPerH { get; set; }
        public string AverageFuelConsumptionLPer100Km { get; set; }

        /// <summary>
        /// Start of the per-activity totals: movement, active-work movement, tral movement,
        /// parking, idle parking, active-work parking, break, and corrections.
        /// </summary>
        public RfdReportUnitConsumptionVisibilityMark ConsumptionVisibilityMark { get; set; }
        public string TotalMovementFuelConsumptionL { get; set; }
        public string TotalActiveWorkMovementFuelConsumptionL { get; set; }
        public string TotalTralMovementFuelConsumptionL { get; set; }
        public string TotalParkingFuelConsumptionL { get; set; }
        public string TotalIdleParkingFuelConsumptionL { get; set; }
        public string TotalActiveWorkParkingFuelConsumptionL { get; set; }
        public string TotalBreakFuelConsumptionL { get; set; }
        public string CorrectionsTotalVolumeL { get; set; }

        /// <summary>
        /// Estimate counterparts of the totals above. This group adds an additional-consumer figure
        /// that has no total of its own.
        /// </summary>
        public string FuelMovementConsumptionEstimateL { get; set; }
        public string FuelLoadedMovementConsumptionEstimateL { get; set; }
        public string FuelTralConsumptionEstimateL { get; set; }
        public string FuelParkingConsumptionEstimateL { get; set; }
        public string FuelIdleConsumptionEstimateL { get; set; }
        public string FuelActiveWorkConsumptionEstimateL { get; set; }
        public string FuelBreakConsumptionEstimateL { get; set; }
        public string FuelAdditionalConsumerConsumptionEstimateL { get; set; }
        public string CorrectionsEstimateVolumeL { get; set; }

        /// <summary>
        /// Per-hour rates for the same activities. The additional consumer has no rate, and
        /// corrections get their own rate below.
        /// </summary>
        public string FuelMovementConsumptionRateLPerHour { get; set; }
        public string FuelLoadedMovementConsumptionRateLPerHour { get; set; }
        public string FuelTralConsumptionEstimateRateLPerHour { get; set; }
        public string FuelParkingConsumptionRateLPerHour { get; set; }
        public string FuelBreakConsumptionRateLPerHour { get; set; }
        public string FuelIdleConsumptionRateLPerHour { get; set; }
        public string FuelActiveWorkConsumptionRateLPerHour { get; set; }

        public string CorrectionsVolumeRateLPerHour { get; set; }
    }
}
