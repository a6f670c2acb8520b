/*
 * Range condition that compares a value against a fixed RelativeValue, using the operator chosen
 * by Sign. RangesExpressionParser builds it from pieces such as ">=100".
 */
using System;

namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
    public class CompareValueCondition : IRangeCondition
    {
        public readonly double RelativeValue;
        public readonly RelativeConditionSign Sign;

        public CompareValueCondition(double relativeValue, RelativeConditionSign sign)
        {
            RelativeValue = relativeValue;
            Sign = sign;
        }

        public bool IsConditionTrue(double value)
        {
            switch (Sign)
            {
                // Unknown falls through to the strict greater-than test, so it behaves like More:
                // with RelativeValue 5, the value 5.1 passes and 5 does not.
                case RelativeConditionSign.Unknown:
                case RelativeConditionSign.More:
                    return value > RelativeValue;
                case RelativeConditionSign.MoreOrEqual:
                    return value >= RelativeValue;
                case RelativeConditionSign.Less:
                    return value < RelativeValue;
                case RelativeConditionSign.LessOrEqual:
                    return value <= RelativeValue;
                default:
                    // Reached only for a Sign outside the listed members, such as an int cast to
                    // the enum. The message carries the sign and both numbers.
                    throw new Exception(string.Format("Unknown relative sign {0}, relativeValue={1}, value={2}", Sign, RelativeValue, value));
            }
        }

    }
}
