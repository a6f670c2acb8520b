namespace Scout.Plugins.Core.Fuel
{
    /// <summary>
    /// Fuel rates for one season, built by BySeason from the summer or winter set of
    /// FuelConsumptionRates.
    /// </summary>
    public struct SeasonalFuelConsumptionRates
    {
        /// <summary>
        /// The argument order (move, idle, active work, additional) matches both calls in BySeason.
        /// </summary>
        public SeasonalFuelConsumptionRates(double moveLitersPer100Km, double idleLitersPerHour, double activeWorkLitersPerHour, double additionalLitersPerHour)
        {
            MoveLitersPer100Km = moveLitersPer100Km;
            IdleLitersPerHour = idleLitersPerHour;
            ActiveWorkLitersPerHour = activeWorkLitersPerHour;
            AdditionalLitersPerHour = additionalLitersPerHour;
        }

        /// <summary>
        /// Distance rate, in liters per 100 km; the other three rates are in liters per hour.
        /// </summary>
        public double MoveLitersPer100Km { get; set; } // отход ДТ в движении на 100 км
        public double IdleLitersPerHour { get; set; } // Затраты ДТ , л/час (на холостом ходу)
        public double ActiveWorkLitersPerHour { get; set; } // Удельный расход ДТ под нагрузкой в работе, л/час
        public double AdditionalLitersPerHour { get; set; } // Дополнительный расход ДТ в работе, л/час
    }
}
