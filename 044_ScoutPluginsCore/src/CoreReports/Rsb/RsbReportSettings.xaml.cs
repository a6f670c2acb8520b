/*
 * RSB report settings: a minimum break mileage in km and a time format that defaults to
 * HoursMinutesSeconds. Clone returns a new instance with both values copied.
 */
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rsb
{
  public class RsbReportSettings : IReportSettings
  {
    public RsbReportSettings()
    {
      TimeFormat = TimeFormat.HoursMinutesSeconds;
    }

    public double MinBreakMileageKm { get; set; }

    public TimeFormat TimeFormat { get; set; }

    public IReportSettings Clone()
    {
      return new RsbReportSettings { MinBreakMileageKm = MinBreakMileageKm, TimeFormat = TimeFormat };
    }
  }
}
