/*
 * Immutable set of three decimal-place counts used to round coordinates, altitudes and speeds.
 * Values are stored as given with no range check; Math.Round accepts only 0 to 15 digits, so a
 * count outside that range makes rounding throw.
 */
namespace Scout.Plugins.Core.Calculation.Navigation
{
    public class NavigationMetadata
    {
        public int LocationAccuracyPlaceCount { get; private set; }
        public int AltitudeMAccuracyPlaceCount { get; private set; }
        public int SpeedKmhAccuracyPlaceCount { get; private set; }

        public NavigationMetadata(
            int locationAccuracyPlaceCount,
            int altitudeMAccuracyPlaceCount,
            int speedKmhAccuracyPlaceCount)
        {
            LocationAccuracyPlaceCount = locationAccuracyPlaceCount;
            AltitudeMAccuracyPlaceCount = altitudeMAccuracyPlaceCount;
            SpeedKmhAccuracyPlaceCount = speedKmhAccuracyPlaceCount;
        }
    }
}
