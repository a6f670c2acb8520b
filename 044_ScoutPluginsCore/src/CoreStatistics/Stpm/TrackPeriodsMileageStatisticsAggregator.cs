/*
 * Joins track-period mileage statistics computed for consecutive chunks of a track into one
 * result. A first pass collects chunks of the right type and counts the output periods, taking one
 * off wherever the last period of a chunk and the first period of the next share a period type. A
 * second pass copies the periods into an array of that size and merges each such boundary pair
 * with MergePeriods. Durations are summed, mileages are summed and normalized by the shared
 * calculator, speed extremes keep the min and max, and the average speed is worked out again from
 * the totals.
 */
#region Usings

using System;
using System.Collections.Generic;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Calculation.Mileage;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
    /// <summary>
    /// Представляет агрегатор для статистики пробегов за периоды трека.
    /// </summary>
    public class TrackPeriodsMileageStatisticsAggregator : IStatisticsAggregator
    {
        /// <summary>
        /// One calculator instance serves both Aggregate and MergePeriods, so normalization and
        /// average speed follow the same rules at chunk level and at period level.
        /// </summary>
        readonly IMileageCalculator _calculator = new CoreMileageCalculator();

        /// <summary>
        /// Возвращает агрегированную статистику.
        /// </summary>
        /// <param name="statisticsChunks">Части общей статистики.</param>
        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if (statisticsChunks == null) { return null; }
            if (statisticsChunks.Count == 0) { return null; }
            // A single chunk is returned unchanged and with no copy made; a chunk of another type
            // yields null.
            if (statisticsChunks.Count == 1) { return statisticsChunks[0] as TrackPeriodsMileageStatistics; }

            var chunks = new List<TrackPeriodsMileageStatistics>(statisticsChunks.Count);
            var periodsCount = 0;
            TrackPeriodMileage? lastPeriod = null;
            foreach (var statistics in statisticsChunks)
            {
                if (!(statistics is TrackPeriodsMileageStatistics chunk)) { continue; }
                chunks.Add(chunk);

                if (chunk.Periods == null || chunk.Periods.Length == 0)
                {
                    // A chunk with no periods breaks adjacency, so the periods on either side of
                    // it are not merged; the second pass keeps the same rule through
                    // previousChunkHasPeriods.
                    lastPeriod = null;
                    continue;
                }

                periodsCount += chunk.Periods.Length;
                if (lastPeriod.HasValue)
                {
                    // For example, chunk periods of types [X, Y] and then [Y, X] count 2 + 2 = 4,
                    // minus 1 for the Y–Y boundary, which gives 3.
                    if (lastPeriod.Value.PeriodType == chunk.Periods[0].PeriodType) { periodsCount--; }
                }
                lastPeriod = chunk.Periods[chunk.Periods.Length - 1];
            }

            // The count must match what the second pass writes. If it is too short, Array.Copy
            // throws; if it is too long, default elements are left at the end. So the merge rule
            // here and the boundary check below must stay the same.
            var periods = new TrackPeriodMileage[periodsCount];
            var periodIndex = 0;
            var previousChunkHasPeriods = false;
            var movementDuration = TimeSpan.Zero;
            var parkingDuration = TimeSpan.Zero;
            var breakDuration = TimeSpan.Zero;
            var totalDuration = TimeSpan.Zero;
            TimeSpan? workTimeDuration = null;
            TimeSpan? workTimeMovementDuration = null;
            TimeSpan? workTimeParkingDuration = null;
            TimeSpan? workTimeBreakDuration = null;
            double? movementMileageKm = null;
            double? breakMileageKm = null;
            double? totalMileageKm = null;
            double? workTimeMileageKm = null;
            double? minimumSpeedKmh = null;
            double? maximumSpeedKmh = null;

            foreach (var chunk in chunks)
            {
                if (chunk == null) { continue; }
                // Total duration is added for every chunk, including chunks with no periods.
                totalDuration += chunk.TotalDuration;
                if (chunk.Periods != null && chunk.Periods.Length != 0)
                {
                    // When the types match, this chunk's first period is merged into the last
                    // stored period. In the example above, [X, Y] fills indexes 0 and 1, the Y of
                    // the next chunk is merged into index 1, and its X goes to index 2.
                    if (previousChunkHasPeriods && periodIndex > 0 && periods[periodIndex - 1].PeriodType == chunk.Periods[0].PeriodType)
                    {
                        var mergedPeriod = MergePeriods(periods[periodIndex - 1], chunk.Periods[0]);
                        periods[periodIndex - 1] = mergedPeriod;
                        if (chunk.Periods.Length > 1)
                        {
                            // Only the periods after the merged first one are copied.
                            Array.Copy(chunk.Periods, 1, periods, periodIndex, chunk.Periods.Length - 1);
                            periodIndex += chunk.Periods.Length - 1;
                        }
                    }
                    else
                    {
                        Array.Copy(chunk.Periods, 0, periods, periodIndex, chunk.Periods.Length);
                        periodIndex += chunk.Periods.Length;
                    }
                }
                previousChunkHasPeriods = chunk.Periods != null && chunk.Periods.Length != 0;

                // Speed extremes skip chunks that have no value, and the first value seen starts
                // the running minimum or maximum.
                if (chunk.MinimumSpeedKmh != null && (minimumSpeedKmh == null || minimumSpeedKmh.Value > chunk.MinimumSpeedKmh.Value)) { minimumSpeedKmh = chunk.MinimumSpeedKmh.Value; }
                if (chunk.MaximumSpeedKmh != null && (maximumSpeedKmh == null || maximumSpeedKmh.Value < chunk.MaximumSpeedKmh.Value)) { maximumSpeedKmh = chunk.MaximumSpeedKmh.Value; }
                if (chunk.MovementMileageKm != null)
                {
                    // Each mileage total stays null until some chunk supplies a value, so null in
                    // the result means no chunk had that mileage, not zero.
                    if (movementMileageKm == null) { movementMileageKm = 0; }
                    // The sum is normalized after each addition, not once at the end.
                    movementMileageKm = _calculator.NormalizeMileageKm(movementMileageKm.Value + chunk.MovementMileageKm.Value);
                }
                if (chunk.BreakMileageKm != null)
                {
                    if (breakMileageKm == null) { breakMileageKm = 0; }
                    breakMileageKm = _calculator.NormalizeMileageKm(breakMileageKm.Value + chunk.BreakMileageKm.Value);
                }
                if (chunk.TotalMileageKm != null)
                {
                    if (totalMileageKm == null) { totalMileageKm = 0; }
                    totalMileageKm = _calculator.NormalizeMileageKm(totalMileageKm.Value + chunk.TotalMileageKm.Value);
                }
                if (chunk.WorkTimeMileageKm != null)
                {
                    if (workTimeMileageKm == null) { workTimeMileageKm = 0; }
                    workTimeMileageKm = _calculator.NormalizeMileageKm(workTimeMileageKm.Value + chunk.WorkTimeMileageKm.Value);
                }
                // These three durations are plain TimeSpans summed over every chunk, while the
                // work-time durations below stay null until a chunk has a value.
                movementDuration += chunk.MovementDuration;
                parkingDuration += chunk.ParkingDuration;
                breakDuration += chunk.BreakDuration;
                if (chunk.WorkTimeDuration != null)
                {
                    if (workTimeDuration == null) { workTimeDuration = TimeSpan.Zero; }
                    workTimeDuration = workTimeDuration + chunk.WorkTimeDuration;
                }
                if (chunk.WorkTimeMovementDuration != null)
                {
                    if (workTimeMovementDuration == null) { workTimeMovementDuration = TimeSpan.Zero; }
                    workTimeMovementDuration = workTimeMovementDuration + chunk.WorkTimeMovementDuration;
                }
                if (chunk.WorkTimeParkingDuration != null)
                {
                    if (workTimeParkingDuration == null) { workTimeParkingDuration = TimeSpan.Zero; }
                    workTimeParkingDuration = workTimeParkingDuration + chunk.WorkTimeParkingDuration;
                }
                if (chunk.WorkTimeBreakDuration != null)
                {
                    if (workTimeBreakDuration == null) { workTimeBreakDuration = TimeSpan.Zero; }
                    workTimeBreakDuration = workTimeBreakDuration + chunk.WorkTimeBreakDuration;
                }
            }
            
            // Average speed comes from the summed movement mileage and duration, not from an
            // average of chunk averages. For example, 30 km over 1 h plus 10 km over 1 h pass 40
            // km over 2 h to the calculator.
            var averageSpeedKmh = _calculator.CalcAverageSpeedKmh(movementMileageKm, movementDuration);

            return new TrackPeriodsMileageStatistics
            {
                Periods = periods,
                MovementDuration = movementDuration,
                ParkingDuration = parkingDuration,
                BreakDuration = breakDuration,
                TotalDuration = totalDuration,
                MovementMileageKm = movementMileageKm,
                BreakMileageKm = breakMileageKm,
                TotalMileageKm = totalMileageKm,
                WorkTimeMileageKm = workTimeMileageKm,
                MinimumSpeedKmh = minimumSpeedKmh,
                MaximumSpeedKmh = maximumSpeedKmh,
                AverageSpeedKmh = averageSpeedKmh,
                WorkTimeDuration = workTimeDuration,
                WorkTimeMovementDuration = workTimeMovementDuration,
                WorkTimeParkingDuration = workTimeParkingDuration,
                WorkTimeBreakDuration = workTimeBreakDuration,
            };
        }

        /// <summary>
        /// Merges two adjacent periods of the same type. The type and the start come from the first
        /// period and the end from the second. Mileage and speeds are combined field by field, with
        /// null meaning the value is missing.
        /// </summary>
        TrackPeriodMileage MergePeriods(TrackPeriodMileage period1, TrackPeriodMileage period2)
        {
            double? mileageKm = null;
            double? averageSpeedKmh = null;
            if (period1.MileageKm != null || period2.MileageKm != null)
            {
                if (period1.MileageKm != null && period2.MileageKm != null)
                {
                    // When both mileages are present, the sum is normalized and the average speed
                    // is worked out over the sum of the two periods' Duration values, not over the
                    // merged range from the first start to the second end.
                    mileageKm = _calculator.NormalizeMileageKm(period1.MileageKm.Value + period2.MileageKm.Value);
                    var totalPeriodDuration = period1.Period.Duration + period2.Period.Duration;
                    averageSpeedKmh = _calculator.CalcAverageSpeedKmh(mileageKm, totalPeriodDuration);
                }
                else if (period1.MileageKm != null)
                {
                    // When only one mileage is present, that period's mileage and average speed
                    // are kept as they are.
                    mileageKm = period1.MileageKm;
                    averageSpeedKmh = period1.AverageSpeedKmh;
                }
                else
                {
                    mileageKm = period2.MileageKm;
                    averageSpeedKmh = period2.AverageSpeedKmh;
                }
            }
            double? minimumSpeedKmh = null;
            if (period1.MinimumSpeedKmh != null || period2.MinimumSpeedKmh != null)
            {
                // Extremes use Math.Min and Math.Max when both values exist, and otherwise take
                // whichever one exists.
                if (period1.MinimumSpeedKmh != null && period2.MinimumSpeedKmh != null) { minimumSpeedKmh = Math.Min(period1.MinimumSpeedKmh.Value, period2.MinimumSpeedKmh.Value); }
                else { minimumSpeedKmh = period1.MinimumSpeedKmh != null ? period1.MinimumSpeedKmh : period2.MinimumSpeedKmh; }
            }
            double? maximumSpeedKmh = null;
            if (period1.MaximumSpeedKmh != null || period2.MaximumSpeedKmh != null)
            {
                if (period1.MaximumSpeedKmh != null && period2.MaximumSpeedKmh != null) { maximumSpeedKmh = Math.Max(period1.MaximumSpeedKmh.Value, period2.MaximumSpeedKmh.Value); }
                else { maximumSpeedKmh = period1.MaximumSpeedKmh != null ? period1.MaximumSpeedKmh : period2.MaximumSpeedKmh; }
            }

            return new TrackPeriodMileage(period1.PeriodType,
                new Infrastructure.DateTimeRange(period1.Period.Begin, period2.Period.End),
                mileageKm, averageSpeedKmh, minimumSpeedKmh, maximumSpeedKmh);
        }
    }
}
