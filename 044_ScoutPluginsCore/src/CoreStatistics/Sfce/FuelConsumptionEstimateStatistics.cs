using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sfce
{
    /// <summary>
    /// Fuel estimates for one trip. Every value is nullable so that a missing estimate stays
    /// distinct from zero, and nulls survive a save and load.
    /// </summary>
    public class FuelConsumptionEstimateStatistics : IStatistics
    {
        /// <summary>
        /// Czas, jaki pojazd spędził w ruchu.
        /// </summary>
        public TimeSpan? EngineActiveWorkDuration { get; set; }

        /// <summary>
        /// Szacowana ilość spalonego paliwa podczas jazdy.
        /// </summary>
        public double? EngineActiveWorkEstimateL { get; set; }

        /// <summary>
        /// Szacowane zużycie paliwa podczas pracy silnika [l/h].
        /// </summary>
        public double? EngineActiveWorkRateLPerHour { get; set; }

        /// <summary>
        /// Czas, jaki pojazd spędził w stanie biegu jałowego.
        /// </summary>
        public TimeSpan? EngineIdleDuration { get; set; }

        /// <summary>
        /// Szacowana ilość spalonego paliwa kiedy silnik pracował na biegu jałowym. 
        /// </summary>
        public double? EngineIdleEstimateL { get; set; }

        /// <summary>
        /// Szacowane zużycie paliwa na biegu jałowym [l/h].
        /// </summary>
        public double? EngineIdleRateLPerHour { get; set; }

        /// <summary>
        /// Czas, jaki dodatkowy pobór trwał
        /// </summary>
        public TimeSpan? AdditionalConsumptionDuration { get; set; }

        /// <summary>
        /// Szacowane spalone paliwo dodatkowego poboru podczas trasy
        /// </summary>
        public double? AdditionalConsumptionEstimateL { get; set; }

        /// <summary>
        /// Szacowany dodatkowy pobór paliwa podczas trasy [l/h]
        /// </summary>
        public double? AdditionalConsumptionRateLPerHour { get; set; }

        /// <summary>
        /// Dystans, jaki pokonano w czasie ruchu.
        /// </summary>
        public double? MileageKm { get; set; }

        /// <summary>
        /// Szacowana ilość spalonego paliwa podczas jazdy.
        /// </summary>
        public double? MovementEstimateL { get; set; }

        /// <summary>
        /// Średnie zużycie paliwa podczas jazdy [l/100km].
        /// </summary>
        public double? MovementRateLPer100Km { get; set; }

        /// <summary>
        /// Szacowana ilość spalonego paliwa.
        /// </summary>
        public double? TotalConsumptionEstimateL { get; set; }
    }
}
