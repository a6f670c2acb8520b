/*
 * Validates a track period-statistics slice, which holds three duration series: Movement, Parking
 * and Break. Each series goes through the same routine. A present initial point gets the
 * before-slice check, every listed point gets the in-slice check, and each point's total duration
 * is checked together with that point's timestamp. A null point list is reported and skipped.
 * Errors from all three series share one list returned in SliceValidationInfo, and a slice of
 * another type yields null.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackPeriodStatistics
{
  /// <summary>
  /// Валидатор статистики периодов.
  /// </summary>
  public class TrackPeriodStatisticsSliceValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackPeriodStatisticsSlice;
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();

      AssertPeriod("Movement", value.InitialMovementPoint, value.MovementPoints, sliceTimestamp, errors);
      AssertPeriod("Parking", value.InitialParkingPoint, value.ParkingPoints, sliceTimestamp, errors);
      AssertPeriod("Break", value.InitialBreakPoint, value.BreakPoints, sliceTimestamp, errors);

      return new SliceValidationInfo(errors);
    }

    private static void AssertPeriod(string periodName, TrackPeriodStatisticsSlicePoint? initialPoint, IReadOnlyList<TrackPeriodStatisticsSlicePoint> points, SliceTimestamp sliceTimestamp, IList<SliceValidationErrorInfo> errors)
    {
      // The initial point is a nullable struct, so its fields are read through Value only after
      // this check.
      if (initialPoint != null)
      {
        CoreValidationHelper.AssertDateTimeBeforeSlice(periodName + ".InitialPoint.Timestamp", initialPoint.Value.TimestampUtc, sliceTimestamp, errors);
        CoreValidationHelper.AssertTotalDuration(periodName + ".InitialPoint.TotalDuration", initialPoint.Value.TotalDuration, errors, initialPoint.Value.TimestampUtc);
      }
      CoreValidationHelper.AssertNullReference(periodName + ".Points", points, errors);
      if (points != null)
      {
        foreach (var point in points)
        {
          CoreValidationHelper.AssertDateTimeInSlice(periodName + ".Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors);
          CoreValidationHelper.AssertTotalDuration(periodName + ".Point.TotalDuration", point.TotalDuration, errors, point.TimestampUtc);
        }
      }
    }
  }
}
