/*
 * Picks the winter or summer set of rates out of FuelConsumptionRates and checks whether a
 * seasonal set carries any base rate.
 */
namespace Scout.Plugins.Core.Fuel
{
    public static class FuelConsumptionRatesExtension
    {
        /// <summary>
        /// Only Winter selects the winter fields; every other season value, including any unnamed
        /// one, falls back to the summer fields.
        /// </summary>
        public static SeasonalFuelConsumptionRates BySeason(this FuelConsumptionRates consumptionRates, FuelConsumptionSeason season)
        {
            if (season == FuelConsumptionSeason.Winter)
                return new SeasonalFuelConsumptionRates ( consumptionRates.WinterMoveLitersPer100Km, consumptionRates.WinterIdleLitersPerHour, consumptionRates.WinterActiveWorkLitersPerHour, consumptionRates.WinterAdditionalLitersPerHour);
            return new SeasonalFuelConsumptionRates ( consumptionRates.SummerMoveLitersPer100Km, consumptionRates.SummerIdleLitersPerHour, consumptionRates.SummerActiveWorkLitersPerHour, consumptionRates.SummerAdditionalLitersPerHour);
        }

        /// <summary>
        /// True when the move, idle and active-work rates are all zero or below;
        /// AdditionalLitersPerHour is not checked, so a set whose only nonzero rate is 2 additional
        /// liters per hour still counts as empty.
        /// </summary>
        public static bool IsEmptyBaseConsumptionRates(this SeasonalFuelConsumptionRates seasonalFuelConsumptionRates) 
            => seasonalFuelConsumptionRates.ActiveWorkLitersPerHour <= 0 && seasonalFuelConsumptionRates.MoveLitersPer100Km <= 0 && seasonalFuelConsumptionRates.IdleLitersPerHour <= 0;
    }
}
