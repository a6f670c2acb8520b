/*
 * Merges motor modes statistics chunks in two passes. The first pass sums the four durations and
 * counts the periods. It subtracts one for each boundary where the previous non-empty chunk's last
 * period matches the next chunk's first period in type, engine-on and active-work. The second pass
 * replays the same boundary test to fill an array of exactly that size, merging each matching pair
 * into one period. Both passes must apply the identical rule, or the index overruns the array or
 * leaves default slots at its end.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Smm
{
    public class MotorModesStatisticsAggregator : IStatisticsAggregator
    {
        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if (statisticsChunks == null)
            {
                return null;
            }

            if (statisticsChunks.Count == 0)
            {
                return null;
            }

            if (statisticsChunks.Count == 1)
            {
                // A single chunk is returned as is, uncopied. A chunk of another type yields null.
                return statisticsChunks[0] as MotorModesStatistics;
            }

            // Only chunks that have periods are kept here, for the second pass.
            var statisticsArray = new List<MotorModesStatistics>(statisticsChunks.Count);

            var periodsCount = 0;
            TimeSpan? engineOnDuration = null;
            TimeSpan? engineOffDuration = null;
            TimeSpan? engineIdleDuration = null;
            TimeSpan? engineActiveWorkDuration = null;

            MotorModesStatistics prevStatistics = null;
            foreach (var statistics in statisticsChunks)
            {
                var motorModesStatistics = statistics as MotorModesStatistics;
                if (motorModesStatistics == null)
                {
                    continue;
                }

                if (motorModesStatistics.EngineOnDuration != null)
                {
                    engineOnDuration = (engineOnDuration ?? TimeSpan.Zero) +
                                       motorModesStatistics.EngineOnDuration.Value;
                }

                if (motorModesStatistics.EngineOffDuration != null)
                {
                    engineOffDuration = (engineOffDuration ?? TimeSpan.Zero) +
                                        motorModesStatistics.EngineOffDuration.Value;
                }

                if (motorModesStatistics.EngineIdleDuration != null)
                {
                    engineIdleDuration = (engineIdleDuration ?? TimeSpan.Zero) +
                                         motorModesStatistics.EngineIdleDuration.Value;
                }

                if (motorModesStatistics.EngineActiveWorkDuration != null)
                {
                    engineActiveWorkDuration = (engineActiveWorkDuration ?? TimeSpan.Zero) +
                                               motorModesStatistics.EngineActiveWorkDuration.Value;
                }

                // Durations above are summed even for chunks without periods. Skipping those
                // chunks here means prevStatistics never has an empty Periods array, so the
                // [Length - 1] and [0] lookups are in range.
                if (motorModesStatistics.Periods == null || motorModesStatistics.Periods.Length == 0)
                {
                    continue;
                }

                statisticsArray.Add(motorModesStatistics);
                periodsCount += motorModesStatistics.Periods.Length;

                if (prevStatistics != null)
                {
                    var prevLastPeriod = prevStatistics.Periods[prevStatistics.Periods.Length - 1];
                    var currFirstPeriod = motorModesStatistics.Periods[0];
                    var sameType = prevLastPeriod.PeriodType == currFirstPeriod.PeriodType;
                    // Nullable bool equality treats null == null as a match, but null against
                    // false or true as different.
                    var sameState = (prevLastPeriod.IsEngineOn == currFirstPeriod.IsEngineOn &&
                                     prevLastPeriod.IsActiveWork == currFirstPeriod.IsActiveWork);
                    if (sameType && sameState)
                    {
                        // For example, chunks with 3 and 2 periods and a matching boundary give 3
                        // + 2 - 1 = 4 slots.
                        --periodsCount;
                    }
                }

                prevStatistics = motorModesStatistics;
            }

            var periods = new MotorPeriod[periodsCount];

            var index = 0;
            // prevStatistics is reset so the second pass starts with no predecessor, exactly as
            // the first pass did.
            prevStatistics = null;
            foreach (var statistics in statisticsArray)
            {
                if (prevStatistics != null)
                {
                    var prevLastPeriod = prevStatistics.Periods[prevStatistics.Periods.Length - 1];
                    var currFirstPeriod = statistics.Periods[0];
                    var sameType = prevLastPeriod.PeriodType == currFirstPeriod.PeriodType;
                    var sameState = (prevLastPeriod.IsEngineOn == currFirstPeriod.IsEngineOn &&
                                     prevLastPeriod.IsActiveWork == currFirstPeriod.IsActiveWork);
                    if (sameType && sameState)
                    {
                        // Slot index-1 holds the previous chunk's last period, which may already
                        // be extended by an earlier merge. The merged period keeps its begin, type
                        // and flags and takes the current first period's end.
                        var prevPeriod = periods[index - 1];
                        var motorPeriod = new MotorPeriod(prevPeriod.PeriodType,
                                                new DateTimeRange(prevPeriod.Period.Begin,
                                                                  currFirstPeriod.Period.End),
                                                prevPeriod.IsEngineOn,
                                                prevPeriod.IsActiveWork);
                        periods[index - 1] = motorPeriod;

                        // The current first period was absorbed, so copying starts at offset 1. A
                        // one-period chunk copies nothing and only extends the slot.
                        Array.Copy(statistics.Periods, 1, periods, index, statistics.Periods.Length - 1);
                        index += statistics.Periods.Length - 1;
                        prevStatistics = statistics;
                        continue;
                    }
                }

                Array.Copy(statistics.Periods, 0, periods, index, statistics.Periods.Length);
                index += statistics.Periods.Length;

                prevStatistics = statistics;
            }

            // A duration that no chunk supplied stays null in the result.
            return new MotorModesStatistics
            {
                EngineOnDuration = engineOnDuration,
                EngineOffDuration = engineOffDuration,
                EngineIdleDuration = engineIdleDuration,
                EngineActiveWorkDuration = engineActiveWorkDuration,
                Periods = periods
            };
        }
    }
}
