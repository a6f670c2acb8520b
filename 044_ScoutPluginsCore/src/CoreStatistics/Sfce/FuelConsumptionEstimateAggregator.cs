/*
 * Merges fuel consumption estimate chunks into one statistics object. A null or empty list yields
 * null, and a single chunk is returned as is. Otherwise every chunk that is not
 * FuelConsumptionEstimateStatistics is skipped. Mileage and fuel volumes are summed and normalized
 * after each addition, durations are summed, and each rate takes the first non-null value met. A
 * field stays null unless at least one chunk supplies it.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Sfce
{
    public class FuelConsumptionEstimateAggregator : IStatisticsAggregator
    {
        /// <summary>
        /// Both calculators are built with a null argument and are used here only for their
        /// normalization methods.
        /// </summary>
        private readonly IMileageCalculator _mileageCalculator = new Calculation.Mileage.CoreMileageCalculator(null);

        private readonly IFuelCalculator _fuelCalculator = new Calculation.Fuel.CoreFuelCalculator(null);

        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if (statisticsChunks == null || statisticsChunks.Count == 0)
            {
                return null;
            }

            if (statisticsChunks.Count == 1)
            {
                // The chunk itself is returned, not a copy. A chunk of another type yields null.
                return statisticsChunks[0] as FuelConsumptionEstimateStatistics;
            }

            var result = new FuelConsumptionEstimateStatistics();

            foreach (var statistics in statisticsChunks)
            {
                var sts = statistics as FuelConsumptionEstimateStatistics;
                if (sts == null)
                {
                    continue;
                }

                if (sts.MileageKm != null)
                {
                    // A field is seeded with zero only when some chunk has a value for it, so a
                    // field absent from every chunk stays null.
                    if (result.MileageKm == null)
                    {
                        result.MileageKm = 0;
                    }

                    // Normalization runs on the running total after each addition, not once at the
                    // end.
                    result.MileageKm = _mileageCalculator.NormalizeMileageKm(result.MileageKm.Value +
                                                                             sts.MileageKm.Value);
                }


                if (sts.MovementEstimateL != null)
                {
                    if (result.MovementEstimateL == null)
                    {
                        result.MovementEstimateL = 0;
                    }

                    // The left operand is nullable, but it was seeded just above, so Value is
                    // never missing here.
                    result.MovementEstimateL = _fuelCalculator.NormalizeFuelVolumeL(
                        result.MovementEstimateL + sts.MovementEstimateL.Value);
                }

                // Rates are not averaged or recomputed from the summed volume and mileage. With
                // chunk rates 10 and 12 L/100km in that order, the result is 10.
                if (sts.MovementRateLPer100Km != null && result.MovementRateLPer100Km == null)
                {
                    result.MovementRateLPer100Km = sts.MovementRateLPer100Km.Value;
                }


                if (sts.EngineActiveWorkDuration != null)
                {
                    if (result.EngineActiveWorkDuration == null)
                    {
                        result.EngineActiveWorkDuration = TimeSpan.Zero;
                    }

                    // Durations are added as plain TimeSpan values, with no normalization step.
                    result.EngineActiveWorkDuration = result.EngineActiveWorkDuration +
                                                      sts.EngineActiveWorkDuration.Value;
                }

                if (sts.EngineActiveWorkEstimateL != null)
                {
                    if (result.EngineActiveWorkEstimateL == null)
                    {
                        result.EngineActiveWorkEstimateL = 0;
                    }

                    result.EngineActiveWorkEstimateL = _fuelCalculator.NormalizeFuelVolumeL(
                        result.EngineActiveWorkEstimateL +
                        sts.EngineActiveWorkEstimateL.Value);
                }

                // The first non-null engine active work rate wins; later ones are ignored.
                if (sts.EngineActiveWorkRateLPerHour != null && result.EngineActiveWorkRateLPerHour == null)
                {
                    result.EngineActiveWorkRateLPerHour = sts.EngineActiveWorkRateLPerHour.Value;
                }


                if (sts.EngineIdleDuration != null)
                {
                    if (result.EngineIdleDuration == null)
                    {
                        result.EngineIdleDuration = TimeSpan.Zero;
                    }

                    result.EngineIdleDuration = result.EngineIdleDuration + sts.EngineIdleDuration.Value;
                }

                if (sts.EngineIdleEstimateL != null)
                {
                    if (result.EngineIdleEstimateL == null)
                    {
                        result.EngineIdleEstimateL = 0;
                    }

                    result.EngineIdleEstimateL = _fuelCalculator.NormalizeFuelVolumeL(result.EngineIdleEstimateL +
                                                                                       sts.EngineIdleEstimateL.Value);
                }

                // The first non-null idle rate wins.
                if (sts.EngineIdleRateLPerHour != null && result.EngineIdleRateLPerHour == null)
                {
                    result.EngineIdleRateLPerHour = sts.EngineIdleRateLPerHour.Value;
                }


                if (sts.AdditionalConsumptionDuration != null)
                {
                    if (result.AdditionalConsumptionDuration == null)
                    {
                        result.AdditionalConsumptionDuration = TimeSpan.Zero;
                    }

                    result.AdditionalConsumptionDuration = result.AdditionalConsumptionDuration +
                                                           sts.AdditionalConsumptionDuration.Value;
                }

                if (sts.AdditionalConsumptionEstimateL != null)
                {
                    if (result.AdditionalConsumptionEstimateL == null)
                    {
                        result.AdditionalConsumptionEstimateL = 0;
                    }

                    result.AdditionalConsumptionEstimateL = _fuelCalculator.NormalizeFuelVolumeL(
                        result.AdditionalConsumptionEstimateL +
                        sts.AdditionalConsumptionEstimateL.Value);
                }

                // The first non-null additional consumption rate wins.
                if (sts.AdditionalConsumptionRateLPerHour != null && result.AdditionalConsumptionRateLPerHour == null)
                {
                    result.AdditionalConsumptionRateLPerHour = sts.AdditionalConsumptionRateLPerHour.Value;
                }


                // The total is summed from each chunk's own total, not rebuilt from the movement,
                // active work, idle and additional components.
                if (sts.TotalConsumptionEstimateL != null)
                {
                    if (result.TotalConsumptionEstimateL == null)
                    {
                        result.TotalConsumptionEstimateL = 0;
                    }

                    result.TotalConsumptionEstimateL = _fuelCalculator.NormalizeFuelVolumeL(
                        result.TotalConsumptionEstimateL + sts.TotalConsumptionEstimateL.Value);
                }
            }

            return result;
        }
    }
}
