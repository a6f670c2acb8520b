/*
 * Holds the names the formula language accepts and maps each name to its node class; it also
 * defines the max and min function nodes. The Check methods answer the tokenizer's questions about
 * symbols and words. The Create methods turn the same names into function and operator nodes. Name
 * matching is case-sensitive, so words must already be lowercased, as the reader does. Each node
 * checks its shape with CheckIsOk, separately from Calculate.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Производит создание узлов
    /// </summary>
    public class NodeFactory
    {
        /// <summary>
        /// Проверяет имя на корректность оператора
        /// </summary>
        public bool CheckIsMathOperatorName(string name)
        {
            // Only single-character arithmetic names; the reader asks with one character at a
            // time.
            return (((name == "+") || (name == "-")) 
                || ((name == "*") || (name == "/"))
                || (name == "^"));
        }

        /// <summary>
        /// Проверяет имя оператора на корректность операции
        /// </summary>
        public bool CheckIsBoolOperatorName(string name)
        {
            // Lists both one- and two-character comparison symbols and the words "and" and "or".
            // The reader calls it for a single character, for a two-character lookahead and for
            // whole words.
            switch (name)
            {
                default:
                    return false;
                case "=":
                case ">":
                case "<":
                case ">=":
                case "<=":
                case "<>":
                case "and":
                case "or":
                    return true;
            }
        }

        /// <summary>
        /// Проверяет имя оператора на корректность операции сравнения
        /// </summary>
        public bool CheckIsBoolComparationOperatorName(string name)
        {
            // The same set without "and" and "or", so it tells comparisons apart from the logical
            // connectives.
            switch (name)
            {
                default:
                    return false;
                case "=":
                case ">":
                case "<":
                case ">=":
                case "<=":
                case "<>":
                    return true;
            }
        }

        /// <summary>
        /// Проверяет имя функции на корректность
        /// </summary>
        public bool CheckIsFunctionName(string name)
        {
            // Lowercase names only; they must stay in step with the cases in CreateFunction.
            return ((name == "max") || 
                (name == "min") || 
                (name == "average") || 
                (name == "if") ||
                (name == "not"));
        }

        /// <summary>
        /// Создает функцию
        /// </summary>
        public IFunctionNode CreateFunction(string name, List<INode> parameters)
        {
            // An unknown name throws. The argument count is not checked here; that is left to each
            // node's CheckIsOk.
            switch (name)
            {
                default:
                    throw new Exception($"Неизвестная функция '{name}'");
                case "max":
                    return new MaxFunctionNode(parameters);
                case "min":
                    return new MinFunctionNode(parameters);
                case "average":
                    return new AverageFunctionNode(parameters);
                case "if":
                    return new IfFunctionNode(parameters);
                case "not":
                    return new NotFunctionNode(parameters);
            }
        }

        /// <summary>
        /// Создает оператор
        /// </summary>
        public IOperatorNode CreateOperator(string name, INode left, INode right)
        {
            // Covers every name accepted by the two operator checks. Left or right may be null,
            // and that is reported later by CheckIsOk.
            switch (name)
            {
                default:
                    throw new Exception($"Неизвестный оператор '{name}'");
                case "+":
                    return new PlusOperatorNode(left, right);
                case "-":
                    return new MinusOperatorNode(left, right);
                case "*":
                    return new MultiplicationOperatorNode(left, right);
                case "/":
                    return new DivisionOperatorNode(left, right);
                case "^":
                    return new PowOperatorNode(left, right);

                case ">":
                    return new MoreOperatorNode(left, right);
                case ">=":
                    return new MoreEqOperatorNode(left, right);
                case "<":
                    return new LessOperatorNode(left, right);
                case "<=":
                    return new LessEqOperatorNode(left, right);
                case "=":
                    return new EqualOperatorNode(left, right);
                case "<>":
                    return new NotEqualOperatorNode(left, right);
                case "and":
                    return new AndOperatorNode(left, right);
                case "or":
                    return new OrOperatorNode(left, right);
            }
        }

        
    }

    /// <summary>
    /// Функция максимума
    /// </summary>
    public class MaxFunctionNode : IFunctionNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        public MaxFunctionNode(List<INode> arguments)
        {
            // Keeps the caller's list itself, so changes to that list later show up in this node.
            Arguments = arguments;
        }

        /// <summary>
        /// Получает название функции
        /// </summary>
        public string Name
        {
            get { return "max"; }
        }

        /// <summary>
        /// Получает аргументы
        /// </summary>
        public List<INode> Arguments { get; private set; }

        /// <summary>
        /// Производит вычисления
        /// </summary>
        public double? Calculate()
        {
            // A missing or empty argument list gives no value rather than an exception.
            if ((Arguments == null) || (Arguments.Count == 0))
            {
                return null;
            }

            double? max = null;

            foreach (var node in Arguments)
            {
                // A single missing value makes the whole result null, so max(3;null) gives null
                // rather than 3.
                var value = node?.Calculate();
                if (value == null)
                {
                    return null;
                }

                // The first value seeds the running maximum; for max(2;7;5) it goes 2, 7, 7 and
                // returns 7.
                if ((max == null) || (max.Value < value))
                {
                    max = value;
                }
            }

            return max;
        }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            // Requires at least two arguments, although Calculate would also return a result for a
            // single argument.
            if ((Arguments == null) || (Arguments.Count < 2))
            {
                error = $"должно быть более одного аргумента";
                return false;
            }

            var idx = 0;
            foreach (var node in Arguments)
            {
                // The counter is 1-based, so the message names the first argument as number 1.
                idx++;
                if (node == null)
                {
                    error = $"пустой аргумент номер {idx}";
                    return false;
                }
            }

            error = null;
            return true;
        }
    }

    /// <summary>
    /// Функция минимума
    /// </summary>
    public class MinFunctionNode : IFunctionNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        public MinFunctionNode(List<INode> arguments)
        {
            Arguments = arguments;
        }

        /// <summary>
        /// Получает название функции
        /// </summary>
        public string Name
        {
            get { return "min"; }
        }

        /// <summary>
        /// Получает аргументы
        /// </summary>
        public List<INode> Arguments { get; private set; }

        /// <summary>
        /// Производит вычисления
        /// </summary>
        public double? Calculate()
        {
            // A missing or empty argument list gives no value rather than an exception.
            if ((Arguments == null) || (Arguments.Count == 0))
            {
                return null;
            }

            double? min = null;

            foreach (var node in Arguments)
            {
                // Any missing argument value makes the result null instead of being skipped.
                var value = node?.Calculate();
                if (value == null)
                {
                    return null;
                }

                // The first value seeds the running minimum; for min(4;1;3) it goes 4, 1, 1 and
                // returns 1.
                if ((min == null) || (min.Value > value))
                {
                    min = value;
                }
            }

            return min;
        }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            // The same rule as max: fewer than two arguments fails the check.
            if ((Arguments == null) || (Arguments.Count < 2))
            {
                error = "должно быть более одного аргумента";
                return false;
            }

            var idx = 0;
            foreach (var node in Arguments)
            {
                // Counts from 1 so the error text matches how arguments are numbered in the
                // formula.
                idx++;
                if (node == null)
                {
                    error = $"пустой аргумент номер {idx}";
                    return false;
                }
            }

            error = null;
            return true;
        }
    }
}
