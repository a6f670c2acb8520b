/*
 * Merges a list of per-period fuel statistics chunks for one unit into a single result. Aggregate
 * first scans every chunk with GetConsumptionRates to pick the by-norms moving and idling rates.
 * It then folds the list left to right, passing the running result and the next chunk to
 * AggregateFdsStatistics. That method sums counts, volumes, mileage and engine hours through
 * FdsCountingHelper, keeps the earliest and latest engine times and the outer fuel balances, and
 * recomputes the measured per-100-km and per-hour rates from the merged totals rather than
 * combining the chunks' own rates. GetAggregatedDrivers merges the drivers from both sides by id.
 */
namespace Scout.Plugins.Core.CoreStatistics.Fds
{
    using System;
    using System.Collections.Generic;

    using Scout.Plugins.Core.Statistics;
    using Scout.Plugins.Core.Statistics.Aggregation;

    public class FdsStatisticsAggregator : IStatisticsAggregator
    {
        /// <summary>
        /// Returns null for a null or empty list, and the single chunk itself for a one-item list.
        /// Otherwise it returns whatever the fold leaves: a new FdsStatistics, an input chunk
        /// passed through because the other side held no unit data, or null when no chunk had any.
        /// </summary>
        public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
        {
            if (statisticsChunks == null || (statisticsChunks.Count == 0))
            {
                return null;
            }

            // A lone chunk is handed back as the same instance and skips GetConsumptionRates, so
            // its stored by-norms rates stay as read.
            if (statisticsChunks.Count == 1)
            {
                return statisticsChunks[0];
            }

            // The by-norms rates are gathered over all chunks before merging, because every
            // pairwise merge writes these same two rates into its result instead of combining the
            // two sides' values.
            double? movingLPer100Km = null;
            double? idlingLPerH = null;
            this.GetConsumptionRates(statisticsChunks, ref movingLPer100Km, ref idlingLPerH);

            // The as-cast yields null for any chunk that is not an FdsStatistics, and
            // AggregateFdsStatistics treats that like a chunk with no unit data.
            var aggregatedStatistics = statisticsChunks[0] as FdsStatistics;
            // Left fold: the accumulated result is always the first argument and the next chunk
            // the second. Fields that prefer one side, such as unit identity and the begin and end
            // fuel balance, therefore depend on list order.
            for (int i = 1; i < statisticsChunks.Count; i++)
            {
                var oldStatistics = statisticsChunks[i] as FdsStatistics;
                aggregatedStatistics = this.AggregateFdsStatistics(aggregatedStatistics, oldStatistics, movingLPer100Km, idlingLPerH);
            }
            
            return aggregatedStatistics;
        }

        /// <summary>
        /// Walks all chunks in list order and overwrites each rate whenever a chunk holds a value,
        /// so the last non-null value wins. For example, moving rates of null, 30 and 32 across
        /// three chunks give 32. A rate absent from every chunk stays null.
        /// </summary>
        private void GetConsumptionRates(
            IList<IStatistics> statisticses, ref double? movingLPer100Km, ref double? idlingLPerH)
        {
            if (statisticses == null)
            {
                return;
            }

            foreach (IStatistics item in statisticses)
            {
                var statistics = item as FdsStatistics;
                // Items that are not FdsStatistics, and chunks without unit data, are skipped.
                var data = statistics?.UnitData;

                if (data == null)
                {
                    continue;
                }

                if (data.InMoveByNormsConsumption100Km.HasValue)
                {
                    movingLPer100Km = data.InMoveByNormsConsumption100Km;
                }

                if (data.IdlingByNormsConsumptionLiterPerHours.HasValue)
                {
                    idlingLPerH = data.IdlingByNormsConsumptionLiterPerHours;
                }
            }
        }
        
        /// <summary>
        /// Combines two chunks into a new FdsStatistics. When only one side has unit data, that
        /// side's instance is returned as is: the shared rates passed in are not applied to it and
        /// no rates are recomputed.
        /// </summary>
        private FdsStatistics AggregateFdsStatistics(
            FdsStatistics statistics, FdsStatistics statisticsToAdd, double? movingRateLPer100Km, double? idlingRateLPerH)
        {
            var resultData = new FdsUnitStatisticData();
            // Both sides empty gives null. As the running result of the fold, that null lets the
            // next chunk with data pass through unchanged.
            if ((statistics?.UnitData == null) && (statisticsToAdd?.UnitData == null))
            {
                return null;
            }

            if (statistics?.UnitData == null)
            {
                return statisticsToAdd;
            }

            if (statisticsToAdd?.UnitData == null)
            {
                return statistics;
            }
            
            // Unit identity comes only from the first (accumulated) side; the second side's id,
            // name and description are not used.
            resultData.UnitId = statistics.UnitData.UnitId;
            resultData.UnitName = statistics.UnitData.UnitName;
            resultData.UnitDescription = statistics.UnitData.UnitDescription;
            resultData.Drivers = this.GetAggregatedDrivers(statistics.UnitData.Drivers, statisticsToAdd.UnitData.Drivers);

            var helper = new FdsCountingHelper();

            // Counts, volumes, mileage and engine-hour totals are combined by FdsCountingHelper,
            // whose handling of a null on one side decides how a missing value affects each sum.
            resultData.FuelingsCount = helper.GetSum(statistics.UnitData.FuelingsCount, statisticsToAdd.UnitData.FuelingsCount);
            resultData.FuelingsVolume = helper.GetSum(statistics.UnitData.FuelingsVolume, statisticsToAdd.UnitData.FuelingsVolume);
            resultData.DefuelingsCount = helper.GetSum(statistics.UnitData.DefuelingsCount, statisticsToAdd.UnitData.DefuelingsCount);
            resultData.DefuelingsVolume = helper.GetSum(statistics.UnitData.DefuelingsVolume, statisticsToAdd.UnitData.DefuelingsVolume);

            // The earlier of the two engine-on times is kept. If one side is null, the other
            // side's value is taken.
            if ((statistics.UnitData.EngineOnTime == null) || (statistics.UnitData.EngineOnTime > statisticsToAdd.UnitData.EngineOnTime))
            {
                resultData.EngineOnTime = statisticsToAdd.UnitData.EngineOnTime;
            }
            else
            {
                resultData.EngineOnTime = statistics.UnitData.EngineOnTime;
            }

            // The later of the two engine-off times is kept. If one side is null, the other
            // side's value is taken.
            if ((statisticsToAdd.UnitData.EngineOffTime == null) || (statistics.UnitData.EngineOffTime > statisticsToAdd.UnitData.EngineOffTime))
            {
                resultData.EngineOffTime = statistics.UnitData.EngineOffTime;
            }
            else
            {
                resultData.EngineOffTime = statisticsToAdd.UnitData.EngineOffTime;
            }

            // Begin balance prefers the accumulated side and end balance prefers the added side,
            // each falling back to the other when null. With chunks in time order, the merged
            // period runs from the first known start balance to the last known end balance.
            resultData.BeginFuelBalance = statistics.UnitData.BeginFuelBalance ?? statisticsToAdd.UnitData.BeginFuelBalance;
            resultData.EndFuelBalance = statisticsToAdd.UnitData.EndFuelBalance ?? statistics.UnitData.EndFuelBalance;
            
            resultData.SummoryFactMileage = helper.GetSumMileageKm(
                statistics.UnitData.SummoryFactMileage, statisticsToAdd.UnitData.SummoryFactMileage);
            resultData.SummoryFactMotohours = helper.GetSum(
                statistics.UnitData.SummoryFactMotohours, statisticsToAdd.UnitData.SummoryFactMotohours);
            // Copied from the accumulated side alone, neither combined with nor recomputed from
            // the added side.
            resultData.SummoryByNormsConsumptionLiterPerHours = statistics.UnitData.SummoryByNormsConsumptionLiterPerHours;
            
            resultData.SummoryFactConsumptionAll = helper.GetSumVolumeL(
                statistics.UnitData.SummoryFactConsumptionAll, statisticsToAdd.UnitData.SummoryFactConsumptionAll);

            // Liters per 100 km from the merged totals: mileage is divided by 100 and normalized,
            // then total fuel is divided by that. For example, 250 km and 20 L give a divider of
            // 2.5 before normalization and a rate of 8 before volume normalization.
            double? sumFactConsumption100Km = null;
            if ((resultData.SummoryFactMileage != null) && (resultData.SummoryFactConsumptionAll != null))
            {
                // double.Epsilon is the smallest positive double, so this test only rules out a
                // mileage of exactly zero, which leaves the rate null.
                if (Math.Abs(resultData.SummoryFactMileage.Value) > double.Epsilon)
                {
                    double? divider = helper.NormalizeMileageKm(resultData.SummoryFactMileage.Value / 100);
                    // If the normalized divider is null or not above double.Epsilon, the rate is
                    // set to 0 rather than left null.
                    double rate = ((divider > double.Epsilon) ? (resultData.SummoryFactConsumptionAll.Value / divider.Value) : 0);
                    sumFactConsumption100Km = helper.NormalizeVolumeL(rate);
                }
            }

            resultData.SummoryFactConsumption100Km = sumFactConsumption100Km;

            // Liters per engine hour: total fuel over total engine hours. For example, 12 L over 1
            // h 30 min is 12 / 1.5 = 8 before normalization. Zero hours, or a null on either side,
            // leaves the rate null.
            double? sumFactConsumptionLiterPerHours = null;
            if (resultData.SummoryFactConsumptionAll != null)
            {
                if (resultData.SummoryFactMotohours != null)
                {
                    double divider = resultData.SummoryFactMotohours.Value.TotalHours;
                    if (Math.Abs(divider) > double.Epsilon)
                    {
                        sumFactConsumptionLiterPerHours = helper.NormalizeVolumeL(resultData.SummoryFactConsumptionAll.Value / divider);
                    }
                }
            }

            resultData.SummoryFactConsumptionLiterPerHours = sumFactConsumptionLiterPerHours;

            resultData.SummoryByNormsConsumptionAll = helper.GetSumVolumeL(
                statistics.UnitData.SummoryByNormsConsumptionAll, statisticsToAdd.UnitData.SummoryByNormsConsumptionAll);

            resultData.InMoveFactMotohours = helper.GetSum(
                statistics.UnitData.InMoveFactMotohours, statisticsToAdd.UnitData.InMoveFactMotohours);
            resultData.InMoveFactConsumptionAll = helper.GetSumVolumeL(
                statistics.UnitData.InMoveFactConsumptionAll, statisticsToAdd.UnitData.InMoveFactConsumptionAll);
            // The by-norms moving rate is the value GetConsumptionRates chose across all chunks,
            // not either side's own value.
            resultData.InMoveByNormsConsumption100Km = movingRateLPer100Km;
            
            double? inMoveConsumption100Km = null;
            // The record has no in-move mileage field, so in-move fuel is divided by the total
            // mileage, following the same zero-mileage and divider rules as the total rate above.
            if ((resultData.InMoveFactConsumptionAll != null) && (resultData.SummoryFactMileage != null))
            {
                if (Math.Abs(resultData.SummoryFactMileage.Value) > double.Epsilon)
                {
                    double? divider = helper.NormalizeMileageKm(resultData.SummoryFactMileage.Value / 100);
                    double rate = ((divider > double.Epsilon) ? (resultData.InMoveFactConsumptionAll.Value / divider.Value) : 0);
                    inMoveConsumption100Km = helper.NormalizeVolumeL(rate);
                }
            }

            resultData.InMoveFactConsumption100Km = inMoveConsumption100Km;

            resultData.InMoveByNormsConsumptionAll = helper.GetSumVolumeL(
                statistics.UnitData.InMoveByNormsConsumptionAll, statisticsToAdd.UnitData.InMoveByNormsConsumptionAll);

            resultData.IdlingFactMotohours = helper.GetSum(
                statistics.UnitData.IdlingFactMotohours, statisticsToAdd.UnitData.IdlingFactMotohours);
            resultData.IdlingFactConsumptionAll = helper.GetSumVolumeL(
                statistics.UnitData.IdlingFactConsumptionAll, statisticsToAdd.UnitData.IdlingFactConsumptionAll);
            // As with the moving norm, the idling rate found across all chunks replaces both
            // sides' values.
            resultData.IdlingByNormsConsumptionLiterPerHours = idlingRateLPerH;
            resultData.IdlingByNormsConsumptionAll = helper.GetSumVolumeL(
                statistics.UnitData.IdlingByNormsConsumptionAll, statisticsToAdd.UnitData.IdlingByNormsConsumptionAll);

            // Measured idling rate per hour, from merged idling fuel over idling engine hours. It
            // stays null unless both values exist and the hours are nonzero.
            double? idlingConsumption1Hours = null;
            if (resultData.IdlingFactConsumptionAll != null)
            {
                if (resultData.IdlingFactMotohours != null)
                {
                    double divider = resultData.IdlingFactMotohours.Value.TotalHours;
                    if (Math.Abs(divider) > double.Epsilon)
                    {
                        idlingConsumption1Hours = helper.NormalizeVolumeL(resultData.IdlingFactConsumptionAll.Value / divider);
                    }
                }
            }

            resultData.IdlingFactConsumptionLiterPerHours = idlingConsumption1Hours;

            resultData.InBreakFactConsumptionAll = helper.GetSumVolumeL(
                statistics.UnitData.InBreakFactConsumptionAll, statisticsToAdd.UnitData.InBreakFactConsumptionAll);
            resultData.InBreakFactMileage = helper.GetSumMileageKm(
                statistics.UnitData.InBreakFactMileage, statisticsToAdd.UnitData.InBreakFactMileage);
            resultData.InBreakFactMotohours = helper.GetSum(
                statistics.UnitData.InBreakFactMotohours, statisticsToAdd.UnitData.InBreakFactMotohours);

            // Break rates use the break section's own mileage and engine hours, with the same
            // null, zero and divider rules as the total rates.
            double? inBreakFactConsumption100Km = null;
            if ((resultData.InBreakFactMileage != null) && (resultData.InBreakFactConsumptionAll != null))
            {
                if (Math.Abs(resultData.InBreakFactMileage.Value) > double.Epsilon)
                {
                    double? divider = helper.NormalizeMileageKm(resultData.InBreakFactMileage.Value / 100);
                    double rate = ((divider > double.Epsilon) ? (resultData.InBreakFactConsumptionAll.Value / divider.Value) : 0);
                    inBreakFactConsumption100Km = helper.NormalizeVolumeL(rate);
                }
            }

            resultData.InBreakFactConsumption100Km = inBreakFactConsumption100Km;

            // Hours are tested before fuel here, unlike the other per-hour blocks, but the outcome
            // is the same: null unless both values are present and the hours are nonzero.
            double? consumptionLiterPerHours = null;
            if (resultData.InBreakFactMotohours != null)
            {
                if (resultData.InBreakFactConsumptionAll != null)
                {
                    double divider = resultData.InBreakFactMotohours.Value.TotalHours;
                    if (Math.Abs(divider) > double.Epsilon)
                    {
                        consumptionLiterPerHours = helper.NormalizeVolumeL(resultData.InBreakFactConsumptionAll.Value / divider);
                    }
                }
            }

            resultData.InBreakFactConsumptionLiterPerHours = consumptionLiterPerHours;

            // The result is a new object, and neither input has any property set on it.
            return new FdsStatistics { UnitData = resultData };
        }

        /// <summary>
        /// Merges two driver lists keyed by DriverId. Null arrays count as empty, null entries are
        /// skipped, and a driver without an id is keyed as -1, so all such drivers collapse into
        /// one entry. For example, first [1:A, null:X] and second [1:B, 2:C] yield B, X and C.
        /// </summary>
        private FdsUnitsDriver[] GetAggregatedDrivers(FdsUnitsDriver[] driversToAdd1, FdsUnitsDriver[] driversToAdd2)
        {
            var localDrivers1 = driversToAdd1 ?? new FdsUnitsDriver[0];
            var localDrivers2 = driversToAdd2 ?? new FdsUnitsDriver[0];
            var aggregatedDrivers = new Dictionary<int, FdsUnitsDriver>(localDrivers1.Length + localDrivers2.Length);
            foreach (FdsUnitsDriver localDriver in localDrivers1)
            {
                if (localDriver != null)
                {
                    int driverId = ((localDriver.DriverId != null) ? localDriver.DriverId.Value : (-1));
                    aggregatedDrivers[driverId] = localDriver;
                }
            }

            // The second list is inserted last, so on a shared key its driver replaces the first
            // list's driver.
            foreach (FdsUnitsDriver localDriver in localDrivers2)
            {
                if (localDriver != null)
                {
                    int driverId = ((localDriver.DriverId != null) ? localDriver.DriverId.Value : (-1));
                    aggregatedDrivers[driverId] = localDriver;
                }
            }

            // The output follows the dictionary's enumeration order; nothing sorts it.
            var result = new FdsUnitsDriver[aggregatedDrivers.Values.Count];
            aggregatedDrivers.Values.CopyTo(result, 0);
            return result;
        }
    }
}
