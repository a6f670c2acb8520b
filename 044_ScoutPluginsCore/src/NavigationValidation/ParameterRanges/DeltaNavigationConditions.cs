/*
 * Set of range conditions for speed, distance, angle, altitude, longitude and latitude, with one
 * flag to switch the set on; each property may stay null, and nothing here checks it.
 */
namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
    public class DeltaNavigationConditions
    {
        public bool UseDeltaParameterFiltration { get; set; }

        public RangesComplexCondition Speed { get; set; }

        public RangesComplexCondition Distance { get; set; }

        public RangesComplexCondition Angle { get; set; }

        public RangesComplexCondition Altitude { get; set; }

        public RangesComplexCondition Longitude { get; set; }

        public RangesComplexCondition Latitude { get; set; }
    }
}
