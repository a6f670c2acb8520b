/*
 * Computes distances between two 3D locations and average speeds, rounding each result to a number
 * of decimal places taken from MileageMetadata. The metadata is fixed at construction, and it also
 * decides whether altitude changes are folded into the distance. The nullable overloads return
 * null when any input is missing and otherwise delegate to the plain overloads, so rounding is
 * applied in one place.
 */
using System;
using Scout.Infrastructure.Calculation;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Calculation.Mileage
{
    public class CoreMileageCalculator : IMileageCalculator
    {
        private readonly MileageMetadata _metadata;
        public CoreMileageCalculator(MileageMetadata metadata = null)
        {
            // With no metadata given, results are rounded to 3 decimal places and altitude is
            // ignored.
            _metadata = metadata ?? new MileageMetadata(3, false);
        }

        public double? NormalizeMileageKm(double? mileageKm)
        {
            if (!mileageKm.HasValue)
                return null;

            return NormalizeMileageKm(mileageKm.Value);
        }

        public double NormalizeMileageKm(double mileageKm)
        {
            // Math.Round uses banker's rounding by default; with 3 places, 12.34567 becomes
            // 12.346.
            return Math.Round(mileageKm, _metadata.MileageAccuracyPlaceCount);
        }

        public double CalcMileageKm(Location3D location1, Location3D location2)
        {
            double mileage = GisHelper.CalcPreciseDistance(location1.Location, location2.Location, _metadata.MileageAccuracyPlaceCount);

            if (_metadata.UseAltitude)
            {
                // Altitude is applied only when both points have one; if either is missing, the
                // horizontal distance is returned unchanged even with UseAltitude on.
                if (location1.AltitudeM.HasValue && location2.AltitudeM.HasValue)
                {
                    mileage = GisHelper.CalcDistanceWithAltitude(mileage, location1.AltitudeM.Value, location2.AltitudeM.Value, _metadata.MileageAccuracyPlaceCount);
                }
            }

            return mileage;
        }

        public double CalcAverageSpeedKmh(double movementMileageKm, TimeSpan movementDuration)
        {
            var movementTotalHours = movementDuration.TotalHours;

            // Negative durations give a speed of 0 instead of a negative one.
            if (movementTotalHours < 0)
                return 0;

            // A zero duration would make the division below produce infinity or NaN, so 0 is
            // returned instead.
            if (movementTotalHours < double.Epsilon)
                return 0;

            // Example: 10 km over 30 minutes is 0.5 hours, giving 20 km/h before rounding.
            return NormalizeMileageKm(movementMileageKm / movementDuration.TotalHours);
        }

        public double? CalcAverageSpeedKmh(double? movementMileageKm, TimeSpan? movementDuration)
        {
            if (!movementMileageKm.HasValue || !movementDuration.HasValue)
                return null;

            return CalcAverageSpeedKmh(movementMileageKm.Value, movementDuration.Value);
        }
    }
}
