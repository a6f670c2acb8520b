/*
 * Exact-match condition: double.Epsilon is the smallest positive double, so the difference must be
 * zero; 5 matches 5.0 but not 5.0000001.
 */
using System;

namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
    public class SingleValueCondition : IRangeCondition
    {
        public readonly double SingleValue;

        public SingleValueCondition(double singleValue)
        {
            SingleValue = singleValue;
        }

        public bool IsConditionTrue(double value)
        {
            return Math.Abs(value - SingleValue) < double.Epsilon;
        }
    }
}
