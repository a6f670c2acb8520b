/*
 * Validates a track micro-period slice by walking its periods in order: an optional initial period
 * first, then each entry of Periods. Each one has its type range-checked and is tested for
 * contiguity with the range of the period checked before it. A null list or null entry is reported
 * rather than dereferenced. All findings are returned together in one SliceValidationInfo.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackMicroPeriods
{
  /// <summary>
  /// Валидатор микро-периодов пробега пути.
  /// </summary>
  public class TrackMicroPeriodSliceValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackMicroPeriodSlice;
      // A slice of another type is not handled here and gives null rather than an empty result.
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();

      var previousPeriodRange = default(Infrastructure.DateTimeRange?);
      var initialPeriod = value.InitialPeriod;
      if (initialPeriod != null)
      {
        CoreValidationHelper.AssertInteger("InitialPeriod.Type", (byte)initialPeriod.PeriodType, CoreValdiationSliceDataBounds.TrackPeriodOlapType, errors);
        CoreValidationHelper.AssertSlicedContiguousPeriod("InitialPeriod", initialPeriod.BeginTimeUtc, initialPeriod.PartRangeUtc, default(Infrastructure.DateTimeRange?), errors, initialPeriod.PeriodType.ToString());
        previousPeriodRange = initialPeriod.PartRangeUtc;
      }
      CoreValidationHelper.AssertNullReference("Periods", value.Periods, errors);
      if (value.Periods != null)
      {
        // Null entries are reported and skipped without resetting previousPeriodRange, so the next
        // non-null period is compared with the one before the gap.
        foreach (var period in value.Periods)
        {
          CoreValidationHelper.AssertNullReference("Period", period, errors);
          if (period != null)
          {
            // The enum is cast to byte so it can be range-checked as an integer against the shared
            // period-type bounds.
            CoreValidationHelper.AssertInteger("Period.Type", (byte)period.PeriodType, CoreValdiationSliceDataBounds.TrackPeriodOlapType, errors);
            CoreValidationHelper.AssertSlicedContiguousPeriod("Period", period.BeginTimeUtc, period.PartRangeUtc, previousPeriodRange, errors, period.PeriodType.ToString());
            previousPeriodRange = period.PartRangeUtc;
          }
        }
      }
      return new SliceValidationInfo(errors);
    }
  }
}
