/*
 * Decides whether a navigation point is usable by checking it against NavigationValidationOptions
 * thresholds. It also implements INavigationCalculator by delegating normalization to a
 * CoreNavigationCalculator built from the same options.
 */
using Scout.Infrastructure.Calculation;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Calculation.Navigation;

namespace Scout.Plugins.Core.NavigationValidation
{
    public class NavigationValidator : INavigationCalculator
    {
        /// <summary>
        /// Copied from the options at construction, so later edits to the options object do not
        /// change this validator.
        /// </summary>
        private readonly double _maxSpeed;
        private readonly int _satellitesCount;
        private readonly INavigationCalculator _calculator;

        public NavigationValidator(NavigationValidationOptions filterOptions)
        {
            _maxSpeed = filterOptions.MaxMovementSpeedKmh;
            _satellitesCount = filterOptions.MinSatelliteCount;
            // Built from the same options instance, so normalization and validation start from one
            // configuration.
            _calculator = new CoreNavigationCalculator(filterOptions);
        }

        /// <summary>
        /// Returns true only when the location exists, hardware validation is not explicitly false,
        /// the satellite count is at least the minimum, and speed is present and below the maximum.
        /// With the defaults, 4 satellites at 159.9 km/h pass, while 3 satellites, or a speed of
        /// exactly 160, fail.
        /// </summary>
        public bool ValidateNavigation(Navigation navigation)
        {
            if (navigation.Location == null)
            {
                return false;
            }

            // A null HardwareValidation means no verdict and is not treated as a failure.
            if (navigation.HardwareValidation != null && !navigation.HardwareValidation.Value)
            {
                return false;
            }

            if (navigation.SatellitesCount == null || navigation.SatellitesCount.Value < _satellitesCount)
            {
                return false;
            }

            if (navigation.SpeedKmh == null)
            {
                return false;
            }

            return navigation.SpeedKmh.Value < _maxSpeed;
        }

        public Location NormalizeLocation(Location location)
        {
            return _calculator.NormalizeLocation(location);
        }

        public double NormalizeAltitudeM(double altitudeM)
        {
            return _calculator.NormalizeAltitudeM(altitudeM);
        }

        public double NormalizeSpeedKmh(double speedKmh)
        {
            return _calculator.NormalizeSpeedKmh(speedKmh);
        }
    }
}
