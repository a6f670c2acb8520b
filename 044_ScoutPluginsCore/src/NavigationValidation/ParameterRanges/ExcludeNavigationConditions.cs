/*
 * Groups the range conditions for HDOP, VDOP, PDOP, angle, satellites, altitude and speed behind
 * one on/off flag; the properties are settable and may stay null, since nothing here checks them.
 */
namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
    public class ExcludeNavigationConditions
    {
        public bool UseExcludeNavigationRanges { get; set; }

        public RangesComplexCondition HDOP { get; set; }

        public RangesComplexCondition VDOP { get; set; }

        public RangesComplexCondition PDOP { get; set; }

        public RangesComplexCondition Angle { get; set; }

        public RangesComplexCondition Satelites { get; set; }

        public RangesComplexCondition Altitude { get; set; }

        public RangesComplexCondition Speed { get; set; }

    }
}
