/*
 * Sums fuel consumption estimates by scaling each point by a spent rate and normalizing through
 * IFuelCalculator at every step. The generic overload takes an extractor so any item type can be
 * summed, and the double? overload passes the identity function to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Calculation;

namespace Scout.Plugins.Core.Fuel
{
    public static class IEnumerableExtension_ForNormailzeSumFuelConsumptionEstimate
    {
        public static double NormailzeSumFuelConsumptionEstimate(
            this IEnumerable<double?> fuelConsumptionPoints,
            double fuelSpentRate,
            IFuelCalculator fuelCalculator)
        {
            return fuelConsumptionPoints.NormailzeSumFuelConsumptionEstimate(d => d, fuelSpentRate, fuelCalculator);
        }
        
        /// <summary>
        /// Throws ArgumentNullException for a null sequence, extractor or calculator before doing
        /// anything else. Points whose extracted value is null add nothing. Example with rate 10
        /// and points 0.25 and null: the rate becomes N(10), the first point gives N(0.25 × N(10)),
        /// the null one is dropped, and that sum is passed through N once more, where N is
        /// NormalizeFuelVolumeL.
        /// </summary>
        public static double NormailzeSumFuelConsumptionEstimate<T>(
            this IEnumerable<T> fuelConsumptionPoints, 
            Func<T, double?> fuelConsumptionExtractor,
            double fuelSpentRate, 
            IFuelCalculator fuelCalculator)
        {
            if(fuelConsumptionPoints == null) throw new ArgumentNullException("fuelConsumptionPoints");
            if (fuelConsumptionExtractor == null) throw new ArgumentNullException("fuelConsumptionExtractor");
            if (fuelCalculator == null) throw new ArgumentNullException("fuelCalculator");
            
            var normalizedFuelSpentRate = fuelCalculator.NormalizeFuelVolumeL(fuelSpentRate);
            // The Select is deferred, so when the normalized rate is zero or negative, 0 is
            // returned without enumerating the points.
            if (normalizedFuelSpentRate <= 0) return 0;

            // при расчёте полного расхода фиксировать каждый промежуточный результат как будто это отдельный расчёт
            return fuelCalculator.NormalizeFuelVolumeL(fuelConsumptionPoints.Select(fuelConsumptionExtractor).Where(x => x.HasValue)
                .Sum(x => fuelCalculator.NormalizeFuelVolumeL(x.Value * normalizedFuelSpentRate)));
        }
    }
}
