/*
 * Declares normalization of a location, an altitude in metres and a speed in km/h.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Infrastructure.Calculation
{
    public interface INavigationCalculator
    {
        Location NormalizeLocation(Location location);
        double NormalizeAltitudeM(double altitudeM);
        double NormalizeSpeedKmh(double speedKmh);
    }
}
