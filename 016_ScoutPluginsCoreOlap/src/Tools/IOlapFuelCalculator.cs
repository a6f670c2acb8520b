/*
 * Contract for fuel arithmetic in litres: consumption per 100 km and per hour, sums, subtraction
 * and normalizing, with nullable overloads for values that may be missing.
 */
namespace Scout.Plugins.Core.Olap.Tools
{
    public interface IOlapFuelCalculator
    {
        double? AverageFuelConsumptionPer100Km(double? consumedL, double? mileageKm);
        double? FuelConsumptionRatePerHour(double? consumedL, System.TimeSpan? duration);

        double? Sum(double? firstConsumedL, double? secondConsumedL);
        double Sum(double firstConsumedL, double secondConsumedL);
        double Subtract(double endConsumedL, double? beginConsumedL);

        double Normalize(double fuelVolumeL);
    }
}
