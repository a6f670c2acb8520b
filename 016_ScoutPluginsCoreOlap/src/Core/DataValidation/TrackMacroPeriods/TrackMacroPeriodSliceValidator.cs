/*
 * Checks a track macro-period slice. The optional initial period and then every entry of the
 * Periods list have their type range-checked and are tested for contiguity, each against the range
 * of the period checked before it. Findings from all checks share one list, which becomes the
 * returned SliceValidationInfo. A slice of another kind yields null instead.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackMacroPeriods
{
  /// <summary>
  /// Валидатор макро-периодов пробега пути.
  /// </summary>
  public class TrackMacroPeriodSliceValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackMacroPeriodSlice;
      // Null means this validator does not apply, which is different from a validated slice with
      // an empty error list.
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();

      // Null for the initial period, which has nothing before it. Afterwards it holds the range of
      // the last non-null period, so for InitialPeriod, null, P2 the P2 check compares against
      // InitialPeriod.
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
        foreach (var period in value.Periods)
        {
          CoreValidationHelper.AssertNullReference("Period", period, errors);
          if (period != null)
          {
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
