using Scout.Infrastructure;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs {

    /// <summary>
    /// A period with a geozone flag; a null flag means inside-or-outside is not known for that
    /// period.
    /// </summary>
    public interface IRsSensorStatePeriod {
        /// <summary>
        /// Время
        /// </summary>
        DateTimeRange Period { get; set; }
        /// <summary>
        /// Статус события
        /// </summary>
        bool? IsInsideOfGeozones { get; set; }
    }
}
