using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
  /// <summary>
  /// Individual report data source
  /// </summary>
  public class RsIndividualReportDataSource : IReportDataSource
  {
    #region Properties

    /// <summary>
    /// ColumnHeadings
    /// </summary>
    public ReportColumnCollection ReportColumns { get; set; }

    /// <summary>
    /// Titles
    /// </summary>
    public RsIndividualReportTitles Titles { get; set; }

    /// <summary>
    /// Header
    /// </summary>
    public ScoutReportHeader Header { get; set; }

    /// <summary>
    /// Unit reports
    /// </summary>
    public RsIndividualReportUnit[] UnitReports { get; set; }

    /// <summary>
    /// Visual settings
    /// </summary>
    public RsInvidualVisualSettings VisualSettings { get; set; }

    #endregion
  }
}
