/*
 * Describes the RSB report type to the reporting framework. It targets many units, is available
 * for quick build and scheduling, and accepts raw and computed data sources. Its default template
 * combines RsbReportSettings with a fixed set of 23 columns. The caller supplies the report type
 * id, which is stamped into both the template and the description.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.CoreReports.Rsb
{
  public class RsbReportDescriptor : IReportDescriptor
  {
    /// <summary>
    /// The same caller-supplied id appears in the default template and in the report description.
    /// </summary>
    private readonly Guid _reportTypeId;

    public RsbReportDescriptor(Guid reportTypeId)
    {
      _reportTypeId = reportTypeId;
    }

    public ReportTargetInfoCollection GetReportTargetInfo()
    {
      // One target entry: units, with many allowed.
      return new ReportTargetInfoCollection(new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many));
    }

    public ReportSettingsTemplate GetReportDefaultTemplate()
    {
      // A new template object is built on every call, but its Id is a constant, so every call
      // yields the same template id.
      return new ReportSettingsTemplate
      {
        Id = new Guid("8E65B09D-C7F0-40FF-A84D-32E023234251"),
        ReportTypeId = _reportTypeId,
        Name = Resources.ReportTemplate_DefaultTitle,
        ReportSettings = new RsbReportSettings { TimeFormat = TimeFormat.HoursMinutesSeconds },
        ReportColumns = new ReportColumnCollection(GetDefaultColumns())
      };
    }

    public bool IsAvailalbleForQuickBuild()
    {
      return true;
    }

    public bool IsAvailalbleForScheduling()
    {
      return true;
    }

    public ReportDescription GetReportDescription()
    {
      // The name and description come from the ReportStatistics resource entries.
      return new ReportDescription(
        _reportTypeId,
        Resources.ReportStatistics_Name,
        Resources.ReportStatistics_Description
      );
    }

    public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
    {
      // Both raw and computed data are offered as sources.
      return new ReadOnlyList<ReportDataSourceType>(new []
                                                      {
                                                        ReportDataSourceType.RawData,
                                                        ReportDataSourceType.ComputedData
                                                      });
    }

    /// <summary>
    /// The first 20 columns pass true as the third argument and the three odometer columns pass
    /// false. Several keys differ from RsbReportUnit property names: IdleTime, WorkTime,
    /// FillingsVolume, DrainingsVolume and StopTime correspond to EngineIdleTime, EngineWorkTime,
    /// FillingsUpVolume, FillingsDownVolume and ParkingTime. UnitName has no column.
    /// </summary>
    private static ReportColumn[] GetDefaultColumns()
    {
      return new[]
               {
                 new ReportColumn("StateNumber", Resources.Reports_StatisticsColumnHeader_StateNumber, true),
                 new ReportColumn("FirstEngineTurnOnTime", Resources.Reports_StatisticsColumnHeader_First_engine_turning_on_time, true),
                 new ReportColumn("EngineOnTime", Resources.Reports_StatisticsColumnHeader_EngineOnHours, true),
                 new ReportColumn("IdleTime", Resources.Reports_StatisticsColumnHeader_EngineIdleHours, true),
                 new ReportColumn("WorkTime", Resources.Reports_StatisticsColumnHeader_EngineWorkHours, true),
                 new ReportColumn("FillingsCount", Resources.Reports_StatisticsColumnHeader_FillingsCount, true),
                 new ReportColumn("DrainingsCount", Resources.Reports_StatisticsColumnHeader_DrainingsCount, true),
                 new ReportColumn("FuelSpent", Resources.Reports_StatisticsColumnHeader_FuelSpent, true),
                 new ReportColumn("FuelFlowSpent", Resources.Reports_StatisticsColumnHeader_FuelFlowSpent, true),
                 new ReportColumn("FillingsVolume", Resources.Reports_StatisticsColumnHeader_FillingsUpVolume, true),
                 new ReportColumn("DrainingsVolume", Resources.Reports_StatisticsColumnHeader_FillingsDownVolume, true),
                 new ReportColumn("BeginVolume", Resources.Reports_StatisticsColumnHeader_BeginVolume, true),
                 new ReportColumn("EndVolume", Resources.Reports_StatisticsColumnHeader_EndVolume, true),
                 new ReportColumn("Mileage", Resources.Reports_StatisticsColumnHeader_Mileage, true),
                 new ReportColumn("MileageAtBreak", Resources.Reports_StatisticsColumnHeader_MileageAtBreak, true),
                 new ReportColumn("AverageSpeed", Resources.Reports_StatisticsColumnHeader_AverageSpeed, true),
                 new ReportColumn("MaxSpeed", Resources.Reports_StatisticsColumnHeader_MaxSpeed, true),
                 new ReportColumn("MoveTime", Resources.Reports_StatisticsColumnHeader_MoveTimeHours, true),
                 new ReportColumn("StopTime", Resources.Reports_StatisticsColumnHeader_ParkingTimeHours, true),
                 new ReportColumn("BreakTime", Resources.Reports_StatisticsColumnHeader_BrakeTimeHours, true),
                 new ReportColumn("OdometerMileageAtBegin", Resources.Reports_StatisticsColumnHeader_OdometerMileageAtBegin, false),
                 new ReportColumn("OdometerMileageAtEnd", Resources.Reports_StatisticsColumnHeader_OdometerMileageAtEnd, false),
                 new ReportColumn("OdometerMileage", Resources.Reports_StatisticsColumnHeader_OdometerMileage, false),
               };
    }
  }
}
