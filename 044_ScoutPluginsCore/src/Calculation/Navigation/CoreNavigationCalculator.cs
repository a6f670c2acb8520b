/*
 * Rounds coordinates, altitudes in metres and speeds in km/h, each to its own number of decimal
 * places held in NavigationMetadata. The defaults are 5 places for coordinates and 2 each for
 * altitude and speed. Those defaults apply when no metadata is passed, and per value when
 * validation options leave an accuracy unset. Each method returns a rounded value and leaves its
 * input untouched.
 */
using System;
using Scout.Infrastructure.Calculation;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.NavigationValidation;

namespace Scout.Plugins.Core.Calculation.Navigation
{
    public class CoreNavigationCalculator : INavigationCalculator
    {
        private readonly NavigationMetadata _metadata;
        public CoreNavigationCalculator(NavigationMetadata metadata = null)
        {
            _metadata = metadata ?? new NavigationMetadata(5, 2, 2);
        }

        /// <summary>
        /// Rounds to the accuracies the validation options give; an unset one keeps its default.
        /// </summary>
        public CoreNavigationCalculator(NavigationValidationOptions filterOptions)
            : this(new NavigationMetadata(
                filterOptions.LocationAccuracyPlacesCount ?? 5,
                filterOptions.AltitudeMAccuracyPlacesCount ?? 2,
                filterOptions.SpeedKmhAccuracyPlacesCount ?? 2))
        {
        }

        public Location NormalizeLocation(Location location)
        {
            // Latitude and longitude are rounded separately with the same place count; with 5
            // places, 55.7512345 becomes 55.75123.
            var latitude = Math.Round(location.Latitude, _metadata.LocationAccuracyPlaceCount);
            var longitude = Math.Round(location.Longitude, _metadata.LocationAccuracyPlaceCount);

            // A new Location is built, so the caller's instance is not modified.
            return new Location(latitude, longitude);
        }

        public double NormalizeAltitudeM(double altitudeM)
        {
            return Math.Round(altitudeM, _metadata.AltitudeMAccuracyPlaceCount);
        }

        public double NormalizeSpeedKmh(double speedKmh)
        {
            return Math.Round(speedKmh, _metadata.SpeedKmhAccuracyPlaceCount);
        }
    }
}
