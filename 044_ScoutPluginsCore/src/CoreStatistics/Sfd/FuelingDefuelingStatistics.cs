/*
 * Holds the fueling/defueling result for a period: start, end, minimum and maximum fuel volumes,
 * consumption totals split by movement, parking, break and no-data time, the detected events, and
 * raw and adjusted fuel-level series. FuelingDefuelingWriter and FuelingDefuelingReader serialize
 * these members in declaration order. Clone makes a copy whose arrays are independent of the
 * source, and it can leave the point arrays empty.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
    /// <summary>
    /// Статистика заправок/сливов.
    /// </summary>
    public class FuelingDefuelingStatistics : IStatistics
    {
        #region Construction

        /// <summary>
        /// Arrays start empty rather than null, so Clone, which reads Events.Length, works on a
        /// freshly built instance.
        /// </summary>
        public FuelingDefuelingStatistics()
        {
            Events = new FuelingDefuelingStatisticsEvent[0];
            RawFuelPointsL = new FuelPoint[0];
            AdjustedFuelPointsL = new FuelPoint[0];
        }

        #endregion

        #region Fuel volume

        /// <summary>
        /// Начальный уровень топлива (л.).
        /// </summary>
        public double? BeginFuelVolumeL { get; set; }

        /// <summary>
        /// Конечный уровень топлива (л.).
        /// </summary>
        public double? EndFuelVolumeL { get; set; }

        #endregion

        #region Minmax volume

        /// <summary>
        /// Минимальный уровень топлива (л.).
        /// </summary>
        public double? MinFuelVolumeL { get; set; }

        /// <summary>
        /// Максимальный уровень топлива (л.).
        /// </summary>
        public double? MaxFuelVolumeL { get; set; }

        #endregion

        #region Consumption

        /// <summary>
        /// Consumption totals in litres. All are nullable and are passed through WriteNullable and
        /// ReadNullable in this order.
        /// </summary>
        public double? TotalFuelConsumptionL { get; set; }

        public double? TotalMovementFuelConsumptionL { get; set; }

        public double? TotalActiveWorkMovementFuelConsumptionL { get; set; }
        public double? TotalTralMovementFuelConsumptionL { get; set; }

        public double? TotalParkingFuelConsumptionL { get; set; }
        public double? TotalIdleParkingFuelConsumptionL { get; set; }
        public double? TotalActiveWorkParkingFuelConsumptionL { get; set; }

        public double? TotalBreakFuelConsumptionL { get; set; }
        public double? TotalNoDataFuelConsumptionL { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Setting Events to null makes Clone throw, because Clone reads Events.Length without a
        /// check. The point arrays are checked for null.
        /// </summary>
        public FuelingDefuelingStatisticsEvent[] Events { get; set; }

        public FuelPoint[] RawFuelPointsL { get; set; }
        public FuelPoint[] AdjustedFuelPointsL { get; set; }

        #endregion

        /// <summary>
        /// Copies every scalar value and builds a new Events array with the same elements. The
        /// point arrays are copied only when clonePoints is true and the source array is not null;
        /// otherwise the clone keeps the empty arrays from the constructor. Example: with
        /// clonePoints false and 500 raw points, the clone's RawFuelPointsL has length 0.
        /// </summary>
        public FuelingDefuelingStatistics Clone(bool clonePoints = true)
        {
            var stats = new FuelingDefuelingStatistics();

            stats.BeginFuelVolumeL = BeginFuelVolumeL;
            stats.EndFuelVolumeL = EndFuelVolumeL;

            stats.MaxFuelVolumeL = MaxFuelVolumeL;
            stats.MinFuelVolumeL = MinFuelVolumeL;

            stats.TotalActiveWorkMovementFuelConsumptionL = TotalActiveWorkMovementFuelConsumptionL;
            stats.TotalActiveWorkParkingFuelConsumptionL = TotalActiveWorkParkingFuelConsumptionL;

            stats.TotalBreakFuelConsumptionL = TotalBreakFuelConsumptionL;
            stats.TotalFuelConsumptionL = TotalFuelConsumptionL;

            stats.TotalIdleParkingFuelConsumptionL = TotalIdleParkingFuelConsumptionL;

            stats.TotalMovementFuelConsumptionL = TotalMovementFuelConsumptionL;
            stats.TotalNoDataFuelConsumptionL = TotalNoDataFuelConsumptionL;

            stats.TotalParkingFuelConsumptionL = TotalParkingFuelConsumptionL;
            stats.TotalTralMovementFuelConsumptionL = TotalTralMovementFuelConsumptionL;

            // This is a new array, so replacing elements in the clone leaves the source's Events
            // untouched.
            stats.Events = new FuelingDefuelingStatisticsEvent[Events.Length];
            Events.CopyTo(stats.Events, 0);

            if (AdjustedFuelPointsL != null & clonePoints)
            {
                // FuelPoint is a struct, so CopyTo yields independent values.
                stats.AdjustedFuelPointsL = new FuelPoint[AdjustedFuelPointsL.Length];
                AdjustedFuelPointsL.CopyTo(stats.AdjustedFuelPointsL, 0);
            }

            if (RawFuelPointsL != null & clonePoints)
            {
                stats.RawFuelPointsL = new FuelPoint[RawFuelPointsL.Length];
                RawFuelPointsL.CopyTo(stats.RawFuelPointsL, 0);
            }

            return stats;
        }
    }
}
