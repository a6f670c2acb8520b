namespace Scout.Explorer.Modules.OnlineData.TracksAndReports
{
    using Scout.Infrastructure;

    /// <summary>
    /// Represents Online Data Report build request
    /// </summary>
    public class OnlineDataReportBuildRequest
    {
        /// <summary>
        /// Gets or sets quick report information
        /// </summary>
        public QuickReportTypeInfo QuickReportTypeInfo { get; set; }

        /// <summary>
        /// Gets or sets requesting date time period
        /// </summary>
        public DateTimeRange RequestingPeriod { get; set; }

        /// <summary>
        /// Gets or sets unit identifier
        /// </summary>
        public int UnitId { get; set; }
    }
}
