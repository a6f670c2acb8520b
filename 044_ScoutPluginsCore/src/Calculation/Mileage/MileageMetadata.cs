/*
 * Immutable calculation settings: how many decimal places mileage is rounded to, and whether
 * altitude differences count toward distance.
 */
namespace Scout.Plugins.Core.Calculation.Mileage
{
    public class MileageMetadata
    {
        public int MileageAccuracyPlaceCount { get; private set; }
        public bool UseAltitude { get; private set; }

        public MileageMetadata(int accuracyPlaceCount, bool useAltitude)
        {
            MileageAccuracyPlaceCount = accuracyPlaceCount;
            UseAltitude = useAltitude;
        }
    }
}
