/*
 * Contract for mileage arithmetic in kilometres: sums and normalizing in nullable and plain forms,
 * plus subtraction from an optional start value.
 */
namespace Scout.Plugins.Core.Olap.Tools
{
    public interface IOlapMileageCalculator
    {
        double? Sum(double? firstMileageKm, double? secondMileageKm);
        double Sum(double firstMileageKm, double secondMileageKm);

        double Subtract(double endMileageKm, double? beginMileageKm);

        double? NormalizeMileageKm(double? distanceKm);
        double NormalizeMileageKm(double distanceKm);
    }
}
