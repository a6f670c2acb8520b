/*
 * Holds the video-download settings of a notification scenario: whether dash-cam records are
 * fetched, which channel indexes to take per unit (keyed by an int), a start offset, a duration
 * and a download delay in seconds. The defaults come from the constants via
 * CreateDefaultParameters, and Clone gives a copy that shares no mutable collection with the
 * source.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios
{
  /// <summary>
  /// Настройка параметров скачивания видеозаписи при сценарии
  /// </summary>
  public class NotificationScenarioDownloadRecordParameters
  {
    /// <summary>
    /// With these defaults StartOffsetS is -10 and DurationS is 20, so the end is start + 20, which
    /// is 10 s past the zero point the offset counts from.
    /// </summary>
    private const int DefaultVideoOffset = -10;
    private const int DefaultVideoDurationS = 20;
    private const int DefaultDownloadDelayS = 15;

    public readonly bool DownloadDashCamRecords;
    public readonly Dictionary<int, int[]> UnitChannelIndexes;
    public readonly int StartOffsetS;
    public readonly int DurationS;
    public readonly int DownloadDelayS;

    public NotificationScenarioDownloadRecordParameters(bool downloadDashCamRecords, Dictionary<int, int[]> unitChannelIndexes, 
      int startOffsetS, int durationS, int downloadDelayS)
    {
      DownloadDashCamRecords = downloadDashCamRecords;
      // A null map becomes an empty one, so UnitChannelIndexes is never null and Clone can
      // enumerate it without a check.
      UnitChannelIndexes = unitChannelIndexes ?? new Dictionary<int, int[]>();
      StartOffsetS = startOffsetS;
      DurationS = durationS;
      DownloadDelayS = downloadDelayS;
    }

    public static NotificationScenarioDownloadRecordParameters CreateDefaultParameters()
    {
      // A new dictionary is built on each call, so default instances never share one map.
      return new NotificationScenarioDownloadRecordParameters(false, new Dictionary<int, int[]>(), DefaultVideoOffset, DefaultVideoDurationS, DefaultDownloadDelayS);
    }

    public NotificationScenarioDownloadRecordParameters Clone()
    {
      // The fields are readonly but the dictionary and arrays stay mutable, so each array is
      // copied too. A null array value throws here.
      var unitChannelIndexes = UnitChannelIndexes.ToDictionary(kvp => kvp.Key, kvp => (int[])kvp.Value.Clone());
      return new NotificationScenarioDownloadRecordParameters(DownloadDashCamRecords, unitChannelIndexes, StartOffsetS, DurationS, DownloadDelayS);
    }
  }
}
