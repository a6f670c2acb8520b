/*
 * Plain data record for one unit's fuel statistics over a period. It holds identity and drivers,
 * fueling and draining counts and volumes, engine on and off times, start and end fuel balance,
 * and mileage, engine hours and fuel use. The fuel values come both measured (Fact) and by norms
 * (ByNorms), as totals (Summory) and split into moving, idling and break sections.
 */
namespace Scout.Plugins.Core.CoreStatistics.Fds
{
    using System;
    

    public class FdsUnitStatisticData
    {
        public int UnitId { get; set; }

        public string UnitName { get; set; }

        public string UnitDescription { get; set; }

        /// <summary>
        /// On aggregation, drivers are merged by DriverId, with all id-less drivers sharing one
        /// key.
        /// </summary>
        public FdsUnitsDriver[] Drivers { get; set; }

        // Заправки
        public int? FuelingsCount { get; set; }

        public double? FuelingsVolume { get; set; }

        // Сливы
        public int? DefuelingsCount { get; set; }

        public double? DefuelingsVolume { get; set; }

        public DateTime? EngineOnTime { get; set; }

        public DateTime? EngineOffTime { get; set; }

        /// <summary>
        /// Merging keeps the earlier side's begin balance and the later side's end balance, each
        /// falling back to the other when null.
        /// </summary>
        public double? BeginFuelBalance { get; set; }

        public double? EndFuelBalance { get; set; }

        public double? SummoryFactMileage { get; set; }

        public TimeSpan? SummoryFactMotohours { get; set; }

        public double? SummoryFactConsumptionAll { get; set; }

        /// <summary>
        /// Measured per-100-km and per-hour rates are recomputed from the merged totals when chunks
        /// are aggregated, not summed.
        /// </summary>
        public double? SummoryFactConsumption100Km { get; set; }

        public double? SummoryFactConsumptionLiterPerHours { get; set; }

        public double? SummoryByNormsConsumptionAll { get; set; }

        public double? SummoryByNormsConsumptionLiterPerHours { get; set; }

        public TimeSpan? InMoveFactMotohours { get; set; }

        public double? InMoveFactConsumptionAll { get; set; }

        public double? InMoveFactConsumption100Km { get; set; }

        public double? InMoveByNormsConsumptionAll { get; set; }

        /// <summary>
        /// The by-norms rates are not summed on aggregation; the last non-null value among all
        /// chunks is written into every merged result.
        /// </summary>
        public double? InMoveByNormsConsumption100Km { get; set; }
        
        public TimeSpan? IdlingFactMotohours { get; set; }

        public double? IdlingFactConsumptionAll { get; set; }

        public double? IdlingFactConsumptionLiterPerHours { get; set; }

        public double? IdlingByNormsConsumptionAll { get; set; }

        public double? IdlingByNormsConsumptionLiterPerHours { get; set; }

        public double? InBreakFactMileage { get; set; }

        public TimeSpan? InBreakFactMotohours { get; set; }

        public double? InBreakFactConsumptionAll { get; set; }

        public double? InBreakFactConsumption100Km { get; set; }

        public double? InBreakFactConsumptionLiterPerHours { get; set; }
    }
}
