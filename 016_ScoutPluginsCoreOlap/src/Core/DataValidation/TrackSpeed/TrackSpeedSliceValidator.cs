/*
 * Validates a track speed-history slice. An optional initial point gets the before-slice check,
 * every listed point gets the in-slice check, and each speed is checked together with its own
 * timestamp. A null Points list is reported, a slice of another type returns null, and otherwise
 * all errors come back in one SliceValidationInfo.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackSpeed
{
  /// <summary>
  /// Валидатор истории скорости пути.
  /// </summary>
  public class TrackSpeedSliceValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackSpeedSlice;
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();
      if (value.InitialPoint != null)
      {
        CoreValidationHelper.AssertDateTimeBeforeSlice("InitialPoint.Timestamp", value.InitialPoint.Value.TimestampUtc, sliceTimestamp, errors);
        CoreValidationHelper.AssertSpeedKmh("InitialPoint.SpeedKmh", value.InitialPoint.Value.SpeedKmh, value.InitialPoint.Value.TimestampUtc, errors);
      }
      CoreValidationHelper.AssertNullReference("Points", value.Points, errors);
      if (value.Points != null)
      {
        // Points are value types, so they need no null check; only the list itself does.
        foreach (var point in value.Points)
        {
          CoreValidationHelper.AssertDateTimeInSlice("Point.Timestamp", point.TimestampUtc, sliceTimestamp, errors);
          CoreValidationHelper.AssertSpeedKmh("Point.SpeedKmh", point.SpeedKmh, point.TimestampUtc, errors);
        }
      }
      return new SliceValidationInfo(errors);
    }
  }
}
