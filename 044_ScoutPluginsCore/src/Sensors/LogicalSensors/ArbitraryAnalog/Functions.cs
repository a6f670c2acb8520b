/*
 * Provides the average, if and not function nodes for the analog formula expression tree. Each
 * node keeps its argument nodes and evaluates them when Calculate is called. Calculate returns
 * null instead of throwing when arguments are missing or a needed value is null. CheckIsOk checks
 * the argument count and null arguments separately and returns its message through the error
 * parameter. Conditions are doubles that FormulaHelper.ConvertDoubleToBool turns into booleans.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    public class AverageFunctionNode : IFunctionNode
    {
        public AverageFunctionNode(List<INode> arguments)
        {
            Arguments = arguments;
        }
        public string Name { get { return "average"; } }
        public List<INode> Arguments { get; private set; }
        /// <summary>
        /// Returns null if any argument or its value is null. Otherwise it returns the mean: 2, 4
        /// and 9 give 15 / 3 = 5. Calculate accepts a single argument; the minimum of two is
        /// enforced only by CheckIsOk.
        /// </summary>
        public double? Calculate()
        {
            if (Arguments == null || Arguments.Count == 0)
            {
                return null;
            }
            var sum = 0.0;
            foreach (var argument in Arguments)
            {
                var argValue = argument?.Calculate();
                if (!argValue.HasValue)
                {
                    return null;
                }
                sum += argValue.Value;
            }
            return sum / Arguments.Count;
        }
        /// <summary>
        /// The first null argument is reported by its 1-based position, so a null second argument
        /// is reported as number 2.
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if (Arguments == null || Arguments.Count < 2)
            {
                error = "должно быть более одного аргумента";
                return false;
            }
            var ind = 0;
            foreach (var argument in Arguments)
            {
                ind++;
                if (argument == null)
                {
                    error = $"пустой аргумент номер {ind}";
                    return false;
                }
            }
            error = null;
            return true;
        }
    }
    public class IfFunctionNode : IFunctionNode
    {
        public IfFunctionNode(List<INode> arguments)
        {
            Arguments = arguments;
        }
        public string Name { get { return "if"; } }
        public List<INode> Arguments { get; private set; }
        /// <summary>
        /// Only the chosen branch is evaluated, so a null in the other branch has no effect. A
        /// condition that converts to null makes the whole result null.
        /// </summary>
        public double? Calculate()
        {
            if (Arguments == null || Arguments.Count != 3)
            {
                return null;
            }
            var conditionValueD = Arguments[0]?.Calculate();
            var conditionValue = FormulaHelper.ConvertDoubleToBool(conditionValueD);
            if (!conditionValue.HasValue)
            {
                return null;
            }
            if (conditionValue.Value)
            {
                return Arguments[1]?.Calculate();
            }
            else
            {
                return Arguments[2]?.Calculate();
            }
        }
        /// <summary>
        /// The same null-argument scan as AverageFunctionNode, but with exactly three arguments
        /// required.
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if (Arguments == null || Arguments.Count != 3)
            {
                error = "должно быть 3 аргумента";
                return false;
            }
            var ind = 0;
            foreach (var argument in Arguments)
            {
                ind++;
                if (argument == null)
                {
                    error = $"пустой аргумент номер {ind}";
                    return false;
                }
            }
            error = null;
            return true;
        }
    }

    public class NotFunctionNode : IFunctionNode
    {
        public NotFunctionNode(List<INode> arguments)
        {
            Arguments = arguments;
        }
        public string Name { get { return "not"; } }
        public List<INode> Arguments { get; private set; }
        /// <summary>
        /// True gives 0 and false gives 1, so the result is again a number that can serve as a
        /// condition.
        /// </summary>
        public double? Calculate()
        {
            if (Arguments == null || Arguments.Count != 1)
            {
                return null;
            }
            var conditionValueD = Arguments[0]?.Calculate();
            var conditionValue = FormulaHelper.ConvertDoubleToBool(conditionValueD);
            if (!conditionValue.HasValue)
            {
                return null;
            }
            return conditionValue.Value ?  0 : 1;
        }
        public bool CheckIsOk(out string error)
        {
            if (Arguments == null || Arguments.Count != 1)
            {
                error = "должен быть 1 аргумент";
                return false;
            }
            var ind = 0;
            foreach (var argument in Arguments)
            {
                ind++;
                if (argument == null)
                {
                    error = $"пустой аргумент номер {ind}";
                    return false;
                }
            }
            error = null;
            return true;
        }
    }
}
