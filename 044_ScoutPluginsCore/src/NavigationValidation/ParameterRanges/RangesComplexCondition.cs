/*
 * Combines conditions with OR: IsConditionTrue returns true at the first inner condition that
 * matches, and false when none match.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
    public class RangesComplexCondition : IRangeCondition
    {
        public readonly List<IRangeCondition> Conditions;

        public RangesComplexCondition(List<IRangeCondition> conditions)
        {
            Conditions = conditions;
        }

        public bool IsConditionTrue(double value)
        {
            // A null or empty list matches nothing. An expression made only of separators, such as
            // ";;", therefore yields a condition that is always false.
            if (Conditions == null || Conditions.Count == 0)
                return false;

            foreach (var cond in Conditions)
            {
                if (cond.IsConditionTrue(value))
                    return true;
            }

            return false;
        }
    }
}
