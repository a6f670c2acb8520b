/*
 * Turns a short text such as "0-10;>=100;5" into a RangesComplexCondition. Each piece split on ';'
 * becomes a FromToValueCondition, CompareValueCondition or SingleValueCondition, and the result
 * matches a value if any piece does. Parse throws on the first bad piece, and TryParse returns
 * null plus the exception message instead. Numbers are read with the invariant culture, so the
 * decimal point is '.'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
    public class RangesExpressionParser
    {
        public const char Separator = ';';
        /// <summary>
        /// Checked against the whole expression, separators included, before any splitting.
        /// </summary>
        public const int MaxLength = 50;

        /// <summary>
        /// Any exception from Parse becomes the error text with a null result. Blank input also
        /// gives a null result, but with a null error.
        /// </summary>
        public RangesComplexCondition TryParse(string expression, out string error)
        {
            try
            {
                var result = Parse(expression);
                error = null;
                return result;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return null;
            }
            
        }

        public RangesComplexCondition Parse(string expression)
        {
            // Blank input means no condition at all: null is returned, not an empty
            // RangesComplexCondition.
            if (string.IsNullOrWhiteSpace(expression))
                return null;

            if (expression.Length > MaxLength)
                throw new Exception(string.Format("Длина больше {0} символов", MaxLength));

            // For example, "5;;7" splits into "5", "", "7".
            var subExpressionsArray = expression.Split(new []{Separator});

            if (subExpressionsArray == null || subExpressionsArray.Length == 0)
                return null;
            
            var conditions = new List<IRangeCondition>();

            foreach (var subExpr in subExpressionsArray)
            {
                // Empty pieces from doubled or trailing separators are skipped. A piece made only
                // of spaces is not skipped, and it fails further down.
                if (string.IsNullOrEmpty(subExpr))
                    continue;
                // Commas are refused outright, so "2,5" is an error. Otherwise NumberStyles.Any
                // would read the comma as the invariant thousands separator and give 25.
                if (subExpr.Contains(','))
                    throw new Exception(string.Format("Недопустимое выражение: '{0}'", subExpr));

                double singleValue;
                // Order matters here: any piece containing '-' is taken as a range before number
                // parsing. So "-5" goes to ParseFromToCondition, splits into "" and "5", and
                // throws on the empty start.
                if (subExpr.Contains("-"))
                {
                    var condition = ParseFromToCondition(subExpr);
                    conditions.Add(condition);
                }
                else if (double.TryParse(subExpr, NumberStyles.Any, CultureInfo.InvariantCulture, out singleValue))
                {
                    // A plain number becomes an exact-match condition. NumberStyles.Any accepts
                    // surrounding spaces and exponents, so " 1e2" becomes 100.
                    conditions.Add(new SingleValueCondition(singleValue));
                }
                else if (subExpr.Contains(">") || subExpr.Contains("<"))
                {
                    // Reached only for text that is not a number but contains '>' or '<'. The sign
                    // must still come first, so "5>" throws in ParseCompareCondition.
                    var condition = ParseCompareCondition(subExpr);
                    conditions.Add(condition);
                }
                else
                {
                    throw new Exception(string.Format("Недопустимое выражение: '{0}'", subExpr));
                }
            }

            // Conditions keep the input order, which only changes which one is tried first, since
            // the result is an OR.
            return new RangesComplexCondition(conditions);
        }

        /// <summary>
        /// Two-character signs are tested before one-character ones. Otherwise "&gt;=5" would match
        /// '&gt;' and leave "=5", which does not parse.
        /// </summary>
        private CompareValueCondition ParseCompareCondition(string conditionTxt)
        {
            var subExpr = conditionTxt.Trim();

            RelativeConditionSign sign;
            string valueTxt;
            if (subExpr.StartsWith(">="))
            {
                sign = RelativeConditionSign.MoreOrEqual;
                valueTxt = subExpr.Substring(2);
            }
            else if (subExpr.StartsWith("<="))
            {
                sign = RelativeConditionSign.LessOrEqual;
                valueTxt = subExpr.Substring(2);
            }
            else if (subExpr.StartsWith(">"))
            {
                sign = RelativeConditionSign.More;
                valueTxt = subExpr.Substring(1);
            }
            else if (subExpr.StartsWith("<"))
            {
                sign = RelativeConditionSign.Less;
                valueTxt = subExpr.Substring(1);
            }
            else
            {
                throw new Exception(string.Format("Недопустимое выражение: '{0}'", subExpr));
            }

            double relativeValue;
            // The text after the sign is parsed with the same number rules, so "> 5" works and ">"
            // alone throws.
            if (!double.TryParse(valueTxt, NumberStyles.Any, CultureInfo.InvariantCulture, out relativeValue))
            {
                throw new Exception(string.Format("Недопустимое выражение: '{0}'", subExpr));
            }

            return new CompareValueCondition(relativeValue, sign);
        }

        private FromToValueCondition ParseFromToCondition(string conditionTxt)
        {
            var subExpr = conditionTxt.Trim();

            // Exactly one '-' is allowed: "1-2-3" splits into three parts and throws.
            var values = subExpr.Split(new[] { '-' });
            if (values == null || values.Length != 2)
            {
                throw new Exception(string.Format("Недопустимое выражение: '{0}'", subExpr));
            }

            double from;
            if (!double.TryParse(values[0], NumberStyles.Any, CultureInfo.InvariantCulture, out from))
            {
                throw new Exception(string.Format("Недопустимое выражение: '{0}'", subExpr));
            }
            double to;
            if (!double.TryParse(values[1], NumberStyles.Any, CultureInfo.InvariantCulture, out to))
            {
                throw new Exception(string.Format("Недопустимое выражение: '{0}'", subExpr));
            }
            // Equal ends are allowed, so "5-5" matches only 5, while reversed ends such as "10-5"
            // throw.
            if (from > to)
            {
                throw new Exception(string.Format("В выражении '{0}' начало больше конца", subExpr));
            }

            return new FromToValueCondition(from, to);
        }
    }
}
