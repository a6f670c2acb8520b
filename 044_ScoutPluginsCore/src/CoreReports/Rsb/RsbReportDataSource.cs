/*
 * Carries the content of an RSB report: a header, the selected columns, and one RsbReportUnit per
 * unit. Unit values are mostly strings, so any numeric or time formatting happens before they are
 * assigned.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;
using ScoutHeader = Scout.Plugins.Core.CoreReports.ScoutReportHeader;

namespace Scout.Plugins.Core.CoreReports.Rsb
{
  public class RsbReportDataSource : IReportDataSource
  {
    // Need parameterless constructor
    public RsbReportDataSource()
    {
    }

    /// <summary>
    /// This constructor leaves Header null, so callers must set it separately.
    /// </summary>
    public RsbReportDataSource(ReportColumnCollection reportColumns, RsbReportUnit[] unitSummaries)
    {
      ReportColumns = reportColumns;
      UnitSummaries = unitSummaries;
    }

    public ScoutHeader Header { get; set; }

    public ReportColumnCollection ReportColumns { get; set; }

    public RsbReportUnit[] UnitSummaries { get; set; }
  }

  public class RsbReportUnit
  {
    public string UnitName { get; set; }

    public string StateNumber { get; set; }

    public string FirstEngineTurnOnTime { get; set; }

    public string EngineOnTime { get; set; }

    public string EngineIdleTime { get; set; }

    public string EngineWorkTime { get; set; }

    /// <summary>
    /// FillingsCount and DrainingsCount are the only ints; every other unit field is a string.
    /// </summary>
    public int FillingsCount { get; set; }

    public int DrainingsCount { get; set; }

    public string FillingsUpVolume { get; set; }

    public string FillingsDownVolume { get; set; }

    public string FuelSpent { get; set; }

    public string FuelFlowSpent { get; set; }

    public string BeginVolume { get; set; }

    public string EndVolume { get; set; }

    public string Mileage { get; set; }

    public string MileageAtBreak { get; set; }

    public string MaxSpeed { get; set; }

    public string AverageSpeed { get; set; }

    public string MoveTime { get; set; }

    public string BreakTime { get; set; }

    public string ParkingTime { get; set; }
    
    public string OdometerMileageAtBegin { get; set; }
    
    public string OdometerMileageAtEnd { get; set; }
    
    public string OdometerMileage { get; set; }
  }
}
