/*
 * Carries four optional decimal-place counts for location, altitude, speed and mileage. These are
 * the same accuracy settings that NavigationValidationOptions exposes as mutable properties.
 */
namespace Scout.Plugins.Core.NavigationValidation
{
    public class NavigationAccuracyOptions
    {
        #region Accuracy

        /// <summary>
        /// Null means no count was given. The parameterless constructor leaves all four null.
        /// </summary>
        public int? LocationAccuracyPlacesCount { get; private set; }
        public int? AltitudeMAccuracyPlacesCount { get; private set; }
        public int? SpeedKmhAccuracyPlacesCount { get; private set; }
        public int? MileageKmAccuracyPlacesCount { get; private set; }
        #endregion

        /// <summary>
        /// Arguments are stored in the order location, altitude, speed, mileage. Positional callers
        /// must keep that order.
        /// </summary>
        public NavigationAccuracyOptions(int? locationAccuracyPlacesCount, int? altitudeMAccuracyPlacesCount, int? speedKmhAccuracyPlacesCount, int? mileageKmAccuracyPlacesCount)
        {
            LocationAccuracyPlacesCount = locationAccuracyPlacesCount;
            AltitudeMAccuracyPlacesCount = altitudeMAccuracyPlacesCount;
            SpeedKmhAccuracyPlacesCount = speedKmhAccuracyPlacesCount;
            MileageKmAccuracyPlacesCount = mileageKmAccuracyPlacesCount;
        }

        public NavigationAccuracyOptions()
        {

        }
    }
}
