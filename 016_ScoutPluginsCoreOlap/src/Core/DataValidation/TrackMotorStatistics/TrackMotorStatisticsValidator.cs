/*
 * Checks a track motor-statistics slice as four separate series: MotorOn, MotorIdle, Workload and
 * AdditionalConsumption. Each series is an optional initial point plus a list of points. One
 * private routine handles a series. The initial point gets the before-slice check and listed
 * points the in-slice check, and each total duration is checked with its point's timestamp. All
 * series write into one error list, returned as SliceValidationInfo. A slice of another type gives
 * null.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackMotorStatistics
{
  /// <summary>
  /// Валидатор статистики оборотов двигателя пути.
  /// </summary>
  public class TrackMotorStatisticsValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackMotorStatisticsSlice;
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();

      // The series do not depend on each other; the call order only sets the order in which their
      // findings reach the shared list.
      AssertPeriod("MotorOn", value.InitialMotorOnPoint, value.MotorOnPoints, sliceTimestamp, errors);
      AssertPeriod("MotorIdle", value.InitialMotorIdlePoint, value.MotorIdlePoints, sliceTimestamp, errors);
      AssertPeriod("Workload", value.InitialWorkloadPoint, value.WorkloadPoints, sliceTimestamp, errors);
      AssertPeriod("AdditionalConsumption", value.InitialAdditionalConsumptionPoint, value.AdditionalConsumptionPoints, sliceTimestamp, errors);

      return new SliceValidationInfo(errors);
    }

    private static void AssertPeriod(string periodName, TrackMotorStatisticsSlicePoint? initialPoint, IReadOnlyList<TrackMotorStatisticsSlicePoint> points, SliceTimestamp sliceTimestamp, IList<SliceValidationErrorInfo> errors)
    {
      if (initialPoint != null)
      {
        // The initial point's timestamp goes through the before-slice check, while listed points
        // below go through the in-slice check.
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
