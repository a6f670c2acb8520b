/*
 * Validates a track motor-period slice. The optional initial period and then each period in the
 * list have their type range-checked against the motor-period type bounds and are tested for
 * contiguity with the period checked just before them. A null Periods list or null entry is
 * reported, not dereferenced. Errors from all steps are gathered into one SliceValidationInfo, and
 * a slice of another type returns null.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackMotorPeriods
{
  /// <summary>
  /// Валидатор периодов оборотов двигателя пути.
  /// </summary>
  public class TrackMotorPeriodSliceValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackMotorPeriodSlice;
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();

      var previousPeriodRange = default(Infrastructure.DateTimeRange?);
      var initialPeriod = value.InitialPeriod;
      if (initialPeriod != null)
      {
        // Uses the TrackMotorPeriodOlapType bounds, not the TrackPeriodOlapType bounds used by the
        // track period validators.
        CoreValidationHelper.AssertInteger("InitialPeriod.Type", (byte)initialPeriod.PeriodType, CoreValdiationSliceDataBounds.TrackMotorPeriodOlapType, errors);
        // No previous range is passed, since the initial period starts the chain.
        CoreValidationHelper.AssertSlicedContiguousPeriod("InitialPeriod", initialPeriod.BeginTimeUtc, initialPeriod.PartRangeUtc, default(Infrastructure.DateTimeRange?), errors, initialPeriod.PeriodType.ToString());
        previousPeriodRange = initialPeriod.PartRangeUtc;
      }
      CoreValidationHelper.AssertNullReference("Periods", value.Periods, errors);
      if (value.Periods != null)
      {
        foreach (var period in value.Periods)
        {
          CoreValidationHelper.AssertNullReference("Period", period, errors);
          if (period != null)
          {
            CoreValidationHelper.AssertInteger("Period.Type", (byte)period.PeriodType, CoreValdiationSliceDataBounds.TrackMotorPeriodOlapType, errors);
            CoreValidationHelper.AssertSlicedContiguousPeriod("Period", period.BeginTimeUtc, period.PartRangeUtc, previousPeriodRange, errors, period.PeriodType.ToString());
            // Updated only for non-null periods, so a null entry does not break the chain.
            previousPeriodRange = period.PartRangeUtc;
          }
        }
      }
      return new SliceValidationInfo(errors);
    }
  }
}
