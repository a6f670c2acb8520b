/*
 * Rounds fuel volumes and masses to the number of decimal places given by FuelMetadata, which
 * defaults to 3. The nullable overloads pass null through and otherwise unwrap the value and call
 * a double overload.
 */
namespace Scout.Plugins.Core.Calculation.Fuel
{
    using System;

    public class CoreFuelCalculator : Scout.Infrastructure.Calculation.IFuelCalculator
    {
        private readonly FuelMetadata _metadata;
        /// <summary>
        /// Used when no metadata is given; with 3 places, 12.34567 rounds to 12.346.
        /// </summary>
        private const int DefaultVolumeLAccuractyPlacesCount = 3;

        public CoreFuelCalculator(FuelMetadata metadata = null)
        {
            _metadata = metadata ?? new FuelMetadata(DefaultVolumeLAccuractyPlacesCount);
        }

        public double? NormalizeFuelVolumeL(double? fuelVolumeL)
        {
            if (!fuelVolumeL.HasValue)
            {
                return null;
            }

            return NormalizeFuelVolumeL(fuelVolumeL.Value);
        }

        public double NormalizeFuelVolumeL(double fuelVolumeL)
        {
            // Math.Round without a MidpointRounding argument rounds exact midpoints to the nearest
            // even digit.
            return Math.Round(fuelVolumeL, _metadata.FuelAccuracyPlaceCount);
        }

        public double? NormalizeFuelMassKg(double? fuelMassKg)
        {
            if (!fuelMassKg.HasValue)
            {
                return null;
            }

            // Goes through the volume overload, which rounds with the same place count and so
            // gives the same result as NormalizeFuelMassKg(double).
            return NormalizeFuelVolumeL(fuelMassKg.Value);
        }

        public double NormalizeFuelMassKg(double fuelMassKg)
        {
            return Math.Round(fuelMassKg, _metadata.FuelAccuracyPlaceCount);
        }
    }

    public class FuelMetadata
    {
        public int FuelAccuracyPlaceCount { get; private set; }

        /// <summary>
        /// Math.Round accepts 0 to 15 digits, so a count outside that range makes the normalize
        /// methods throw ArgumentOutOfRangeException.
        /// </summary>
        public FuelMetadata(int accuracyPlaceCount)
        {
            FuelAccuracyPlaceCount = accuracyPlaceCount;
        }
    }
}
