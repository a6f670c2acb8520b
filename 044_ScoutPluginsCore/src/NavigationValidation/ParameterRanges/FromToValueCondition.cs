/*
 * Closed-interval condition: true when FromValue <= value <= ToValue, both ends included, so 10-20
 * accepts 10 and 20 but not 20.5.
 */
namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
    public class FromToValueCondition : IRangeCondition
    {
        public readonly double FromValue;
        public readonly double ToValue;

        public FromToValueCondition(double from, double to)
        {
            FromValue = from;
            ToValue = to;
        }

        public bool IsConditionTrue(double value)
        {
            return FromValue <= value && value <= ToValue;
        }
    }
}
