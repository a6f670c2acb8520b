using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Константа
    /// </summary>
    public class ConstNode : INode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        public ConstNode(double? value)
        {
            Value = value;

            // A constant counts as boolean only if FormulaHelper can turn its value into true or
            // false; a null constant never can.
            CanBeBoolean = FormulaHelper.ConvertDoubleToBool(Value).HasValue;
        }

        /// <summary>
        /// Получает значение
        /// </summary>
        public double? Value { get; private set; }

        /// <summary>
        /// Получает признак того, что константа может быть восприната как логическое значение boolean
        /// </summary>
        public bool CanBeBoolean { get; private set; }

        /// <summary>
        /// Производит вычисление
        /// </summary>
        public double? Calculate()
        {
            return Value;
        }
    }

    /// <summary>
    /// Переменная
    /// </summary>
    public class VarNode : INode
    {
        /// <summary>
        /// Название переменной
        /// </summary>
        public string VarName { get; set; }

        /// <summary>
        /// Задает и получает значение
        /// </summary>
        public double? Value { get; set; }

        /// <summary>
        /// Производит вычисление
        /// </summary>
        public double? Calculate()
        {
            // Returns whatever value was last assigned; a VarNode that was never set yields null,
            // which spreads up through the operators.
            return Value;
        }
    }

    /// <summary>
    /// Оператор "плюс"
    /// </summary>
    public class PlusOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public PlusOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "+"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            // A missing child node is treated the same as a missing value, so an incomplete tree
            // calculates to null instead of throwing.
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            // If either side is missing the result is missing too, so "[a] + 1" gives null
            // whenever [a] has no value.
            if ((left == null) || (right == null))
            {
                return null;
            }
            
            return left + right;
        }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            // This only checks that both operand nodes exist; it does not check their values,
            // which may still be null at calculation time.
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }
    }

    /// <summary>
    /// Оператор "минус"
    /// </summary>
    public class MinusOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public MinusOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "-"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            return left - right;
        }
    }

    /// <summary>
    /// Оператор "умножение"
    /// </summary>
    public class MultiplicationOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public MultiplicationOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "*"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            return left * right;
        }
    }

    /// <summary>
    /// Оператор "деление"
    /// </summary>
    public class DivisionOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public DivisionOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "/"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            // Dividing by zero follows double arithmetic, so 1/0 gives positive infinity and 0/0
            // gives NaN rather than null or an exception.
            return left / right;
        }
    }

    /// <summary>
    /// Оператор "возведение в степень"
    /// </summary>
    public class PowOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public PowOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "^"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            // Math.Pow follows double rules, so a negative base with a fractional exponent, such
            // as (-8)^(1/3), gives NaN, not -2.
            return Math.Pow(left.Value, right.Value);
        }
    }

    /// <summary>
    /// Оператор ">"
    /// </summary>
    public class MoreOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public MoreOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return ">"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            // Comparisons return numbers, 1.0 for true and 0.0 for false, so their results can be
            // used in arithmetic; 5 > 3 gives 1.
            return ((left > right) ? 1.0 : 0.0);
        }
    }

    /// <summary>
    /// Оператор "<"
    /// </summary>
    public class LessOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public LessOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "<"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            return ((left < right) ? 1.0 : 0.0);
        }
    }

    /// <summary>
    /// Оператор ">="
    /// </summary>
    public class MoreEqOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public MoreEqOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return ">="; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            return ((left >= right) ? 1.0 : 0.0);
        }
    }

    /// <summary>
    /// Оператор "<="
    /// </summary>
    public class LessEqOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public LessEqOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "<="; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            return ((left <= right) ? 1.0 : 0.0);
        }
    }

    /// <summary>
    /// Оператор "="
    /// </summary>
    public class EqualOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public EqualOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "="; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            // Unlike the other comparisons, a missing value is compared rather than turned into
            // null, so null = null gives 1 and null = 5 gives 0.
            if ((Left == null) || (Right == null))
            {
                return null;
            }

            var left = Left.Calculate();
            var right = Right.Calculate();

            return ((left == right) ? 1.0 : 0.0);
        }
    }

    /// <summary>
    /// Оператор "<>"
    /// </summary>
    public class NotEqualOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public NotEqualOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "<>"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            if ((left == null) || (right == null))
            {
                return null;
            }

            // Any missing side gives null, so "[a] <> null" is null, not 1, when [a] has a value.
            return ((left == right) ? 0.0 : 1.0);
        }
    }

    /// <summary>
    /// Оператор "and"
    /// </summary>
    public class AndOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public AndOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "and"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            // Both operands are always calculated; there is no short-circuit, so a missing right
            // side makes the result null even when the left side is already false.
            var leftBool = FormulaHelper.ConvertDoubleToBool(left);
            var rightBool = FormulaHelper.ConvertDoubleToBool(right);

            if ((leftBool == null) || (rightBool == null))
            {
                return null;
            }

            // The result is 1.0 only when both sides convert to true; for example 1 and 0 gives 0.
            return (leftBool.Value && rightBool.Value ? 1.0 : 0.0);
        }
    }

    /// <summary>
    /// Оператор "or"
    /// </summary>
    public class OrOperatorNode : IOperatorNode
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="left">Левый операнд</param>
        /// <param name="right">Правый операнд</param>
        public OrOperatorNode(INode left, INode right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// Получает название операнда
        /// </summary>
        public string Name
        {
            get { return "or"; }
        }

        /// <summary>
        /// Получает левый операнд
        /// </summary>
        public INode Left { get; private set; }

        /// <summary>
        /// Получает правый операнд
        /// </summary>
        public INode Right { get; private set; }

        /// <summary>
        /// Производит проверку корректности выражения
        /// </summary>
        public bool CheckIsOk(out string error)
        {
            if ((Left == null) || (Right == null))
            {
                error = "не хватает операнда";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        /// Вычисляет значение
        /// </summary>
        public double? Calculate()
        {
            var left = Left?.Calculate();
            var right = Right?.Calculate();

            var leftBool = FormulaHelper.ConvertDoubleToBool(left);
            var rightBool = FormulaHelper.ConvertDoubleToBool(right);

            if ((leftBool == null) || (rightBool == null))
            {
                return null;
            }

            // The result is 1.0 when either side converts to true; for example 0 or 1 gives 1.
            return (leftBool.Value || rightBool.Value ? 1.0 : 0.0);
        }
    }
}
