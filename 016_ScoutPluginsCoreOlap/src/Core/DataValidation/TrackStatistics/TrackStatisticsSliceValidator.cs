/*
 * Validates a track statistics slice whose periods carry per-period figures. The optional initial
 * period and then each non-null period in the list are first tested for contiguity with the period
 * checked before them. Then the private AssertPeriod checks the figures that fit their type. A
 * null Periods list or null entry is reported and skipped. Unlike the period-slice validators,
 * this one does no range check of the period type. All errors go into one list returned as
 * SliceValidationInfo; a slice of another type returns null.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackStatistics;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataValidation;

namespace Scout.Plugins.Core.Olap.Core.DataValidation.TrackStatistics
{
  /// <summary>
  /// Валидатор статистики пути.
  /// </summary>
  public class TrackStatisticsSliceValidator : ISliceValidator
  {
    /// <summary>
    /// Проверить данные среза.
    /// </summary>
    public SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp)
    {
      var value = slice as TrackStatisticsSlice;
      if (value == null)
        return null;

      var errors = new List<SliceValidationErrorInfo>();

      var previousPeriodRange = default(Infrastructure.DateTimeRange?);
      var initialPeriod = value.InitialPeriod;
      if (initialPeriod != null)
      {
        CoreValidationHelper.AssertSlicedContiguousPeriod("InitialPeriod", initialPeriod.BeginTimeUtc, initialPeriod.PartRangeUtc, default(Infrastructure.DateTimeRange?), errors, initialPeriod.PeriodType.ToString());
        AssertPeriod("InitialPeriod", initialPeriod, errors);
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
            // Contiguity is checked before content, against the range of the last non-null period,
            // which is then replaced by this one's range.
            CoreValidationHelper.AssertSlicedContiguousPeriod("Period", period.BeginTimeUtc, period.PartRangeUtc, previousPeriodRange, errors, period.PeriodType.ToString());
            AssertPeriod("Period", period, errors);
            previousPeriodRange = period.PartRangeUtc;
          }
        }
      }
      return new SliceValidationInfo(errors);
    }

    /// <summary>
    /// Chooses checks by period type: Movement checks mileage, average and maximum speed and the
    /// three motor durations; Parking checks only the three durations; Break checks only the
    /// mileage; any other type adds nothing.
    /// </summary>
    private static void AssertPeriod(string dataName, TrackStatisticsSlicePeriod period, List<SliceValidationErrorInfo> errors)
    {
      if (period == null)
        return;

      // The mileage and speed checks use the start of the period's part range as their timestamp;
      // the duration checks here get no timestamp.
      var timestamp = period.PartRangeUtc.Begin;
      if (period.PeriodType == Tracks.TrackPeriodOlapType.Movement)
      {
        CoreValidationHelper.AssertTotalMileageKm("Movement.MileageKm", period.MileageKm, timestamp, errors);
        CoreValidationHelper.AssertSpeedKmh("Movement.AverageSpeedKmh", period.AverageSpeedKmh, timestamp, errors);
        CoreValidationHelper.AssertSpeedKmh("Movement.MaximumSpeedKmh", period.MaximumSpeedKmh, timestamp, errors);
        CoreValidationHelper.AssertTotalDuration("Movement.MotorOnDuration", period.MotorOnDuration, errors);
        CoreValidationHelper.AssertTotalDuration("Movement.MotorIdleDuration", period.MotorIdleDuration, errors);
        CoreValidationHelper.AssertTotalDuration("Movement.WorkloadDuration", period.WorkloadDuration, errors);
      }
      if (period.PeriodType == Tracks.TrackPeriodOlapType.Parking)
      {
        CoreValidationHelper.AssertTotalDuration("Parking.MotorOnDuration", period.MotorOnDuration, errors);
        CoreValidationHelper.AssertTotalDuration("Parking.MotorIdleDuration", period.MotorIdleDuration, errors);
        CoreValidationHelper.AssertTotalDuration("Parking.WorkloadDuration", period.WorkloadDuration, errors);
      }
      if (period.PeriodType == Tracks.TrackPeriodOlapType.Break)
      {
        CoreValidationHelper.AssertTotalMileageKm("Break.MileageKm", period.MileageKm, timestamp, errors);
      }
    }
  }
}
