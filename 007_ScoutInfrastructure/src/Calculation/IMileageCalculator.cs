using Scout.Infrastructure.Geo;
using System;

namespace Scout.Infrastructure.Calculation
{
    /// <summary>
    /// Mileage and speed calculations in km and km/h; nullable overloads cover missing inputs.
    /// </summary>
    public interface IMileageCalculator
    {
        /// <summary>
        /// Normalize mileage, km.
        /// </summary>
        /// <param name="mileageKm">Could be negative.</param>
        double NormalizeMileageKm(double mileageKm);
        /// <summary>
        /// Normalize mileage, km.
        /// </summary>
        /// <param name="mileageKm">Could be negative.</param>
        double? NormalizeMileageKm(double? mileageKm);

        /// <summary>
        /// Calc mileage, km.
        /// </summary>
        double CalcMileageKm(Location3D location1, Location3D location2);

        /// <summary>
        /// Calc average speed, km/h.
        /// </summary>
        double CalcAverageSpeedKmh(double movementMileageKm, TimeSpan movementDuration);
        /// <summary>
        /// Calc average speed, km/h.
        /// </summary>
        double? CalcAverageSpeedKmh(double? movementMileageKm, TimeSpan? movementDuration);
    }
}
