/*
 * Turns a text formula of numbers, variables, binary operators, brackets and function calls into
 * an ExpressionTree, and converts between nullable doubles and nullable bools. Parse reads items
 * one at a time from AnalogExpressionReader and checks each one against the item before it. It
 * then hands the item to an ExpressionContexHolder, which keeps a stack of contexts. Each context
 * has its own operand stack and operator stack, and every bracket, function name or comma opens a
 * new context. Operators are folded into nodes by priority, both when a new operator arrives and
 * when a context closes, and the nodes come from one NodeFactory shared by the reader and the
 * holder. Any error throws Exception with a message giving the item and its position.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Класс с вспомогательными функциями для работы с математическими выражениями
    /// </summary>
    public class FormulaHelper
    {
        /// <summary>
        /// Returns true only when x is within double.Epsilon of 1 and false only when it is within
        /// double.Epsilon of 0. Because double.Epsilon is the smallest positive double, this
        /// amounts to exact comparison, so 0.5 or 0.999 gives null, as does a null input.
        /// </summary>
        public static bool? ConvertDoubleToBool(double? x)
        {
            if (x == null)
            {
                return null;
            }
            if (Math.Abs(x.Value - 1) <= double.Epsilon)
            {
                return true;
            }
            if (Math.Abs(x.Value - 0) <= double.Epsilon)
            {
                return false;
            }
            return null;
        }
        /// <summary>
        /// Inverse mapping: null stays null, true becomes 1 and false becomes 0.
        /// </summary>
        public static double? ConvertBoolToDouble(bool? x)
        {
            if (x == null)
            {
                return null;
            }
            if (x.Value)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Класс - анализатор математических выражений
    /// </summary>
    public class AnalogFormulaParser
    {
        /// <summary>
        /// не менять !!!
        /// </summary>
        private readonly NodeFactory _nodeFactory;

        /// <summary>
        /// One factory serves every Parse call on this parser instance.
        /// </summary>
        public AnalogFormulaParser()
        {
            _nodeFactory = new NodeFactory();
        }

        /// <summary>
        /// A fresh context holder and variable lookup are built per call, so the only state kept
        /// between calls is the shared factory.
        /// </summary>
        public ExpressionTree Parse(string txt)
        {
            if (string.IsNullOrEmpty(txt)) throw new Exception("Пустое выражение");
            // Texts longer than 500 characters are rejected before any reading starts.
            if (txt.Length > 500)
                throw new Exception("Выражение длиннее 500 символов");

            ExpressionContexHolder contextHolder = new ExpressionContexHolder(_nodeFactory);

            // Keyed by variable text so that a repeated name reuses one node: "a+a" yields a
            // single VarNode referenced twice, and the tree receives exactly one entry per
            // distinct name.
            Dictionary<string, VarNode> varsLookup = new Dictionary<string, VarNode>();

            AnalogExpressionReader reader = new AnalogExpressionReader(txt, _nodeFactory);


            ExpressionItem item = null;
            ExpressionItem prev = null;
            while (!reader.IsEnd())
            {
                item = reader.ReadNextItem();
                // A null item is tolerated only when the reader has reached the end, for example
                // after trailing content that yields no item; anywhere else it is a read error at
                // the reader's position.
                if (item == null)
                {
                    if (reader.IsEnd())
                        break;
                    throw new Exception(string.Format("Ошибка чтения элемента на позиции {0}", reader.GetPosition()));
                }

                // A bracket right after a function name is retagged, so that the sequence check,
                // the comma check and the closing logic can tell a call's argument list from plain
                // grouping.
                if (prev != null && prev.Type == ExpressionItemType.Function && item.Type == ExpressionItemType.OpenBracket)
                    item.Type = ExpressionItemType.OpenBracketForFunction;

                if (!IsItemsSequenceOk(prev, item))
                {
                    string prevStr = "в начале выражения";
                    if (prev != null) prevStr = String.Format("после '{0}' на позиции {1}", prev.GetDisplayText(), prev.Position);
                    throw new Exception(String.Format("'{0}' на позиции {1} не может идти {2}", item.GetDisplayText(), item.Position, prevStr));
                }

                switch (item.Type)
                {
                    case ExpressionItemType.Numeric:
                        contextHolder.PushNode(new ConstNode(item.DoubleValue));
                        break;
                    case ExpressionItemType.Variable:
                        VarNode varNode;
                        if (!varsLookup.TryGetValue(item.Text, out varNode))
                        {
                            varNode = new VarNode() { VarName = item.Text };
                            varsLookup[varNode.VarName] = varNode;
                        }
                        contextHolder.PushNode(varNode);
                        break;
                    case ExpressionItemType.Operator:
                        contextHolder.AddOperatorToContext(item);
                        break;
                    // The function gets its own context with the function item on that context's
                    // operator stack; the following bracket then opens another context on top of
                    // it. For "f(a,b)" the stack becomes outer, f, "(", and the arguments later
                    // land as nodes in the f context.
                    case ExpressionItemType.Function:
                        contextHolder.StartNewContext(item);
                        contextHolder.PushOperation(item);
                        break;
                    case ExpressionItemType.OpenBracket:
                    case ExpressionItemType.OpenBracketForFunction:
                        contextHolder.StartNewContext(item);
                        break;
                    // A comma is valid only directly inside a function's bracket or after an
                    // earlier comma. At top level the reason is null, and inside plain brackets
                    // such as "f((a,b))" it is "(", so both cases throw.
                    case ExpressionItemType.Comma:
                        var reasonComma = contextHolder.GetCurrentContextReason();
                        if (reasonComma?.Type != ExpressionItemType.Comma && reasonComma?.Type != ExpressionItemType.OpenBracketForFunction)
                            throw new Exception(string.Format("Символ '{0}' на позиции {1} используется вне контекста функции", item.Text, item.Position));
                        // Closes the finished argument, moves its single node down into the
                        // function context, and opens a fresh context for the next argument.
                        contextHolder.CombineContextToNode();
                        contextHolder.FinishCurrentContext();
                        contextHolder.StartNewContext(item);
                        break;
                    case ExpressionItemType.CloseBracket:

                        var reasonClose = contextHolder.GetCurrentContextReason();
                        // The closing bracket must end a bracket or comma context; a ")" at top
                        // level or directly after a function context throws.
                        if (reasonClose?.Type != ExpressionItemType.OpenBracket && reasonClose?.Type != ExpressionItemType.OpenBracketForFunction && reasonClose?.Type != ExpressionItemType.Comma)
                            throw new Exception(string.Format("Символ '{0}' на позиции {1} используется без '('", item.Text, item.Position));

                        contextHolder.CombineContextToNode();
                        contextHolder.FinishCurrentContext();
                        // After a function's last argument this builds the function node; after
                        // plain brackets it does nothing.
                        contextHolder.CheckFinishFunction();
                        break;
                }

                prev = item;
            }

            // Folds the operators left in the outermost context. An expression ending in an
            // operator, such as "a+", passes the per-item check and fails here with the
            // missing-operand message.
            contextHolder.CombineContextToNode();

            // Throws if any bracket or function context is still open, for example for "(a".
            var resNode = contextHolder.GetResultNode();
            if (resNode == null)
                throw new Exception("Ошибка в выражении");


            return new ExpressionTree(resNode, varsLookup);
        }

        /// <summary>
        /// Acts as the grammar: it decides from the previous item alone whether the current item
        /// may follow, and null prev means the start of the expression. Operands, plain "(" and
        /// function names may come first or follow an operator, an open bracket or a comma. Any
        /// other operator needs an operand or ")" before it. ")" and "," need an operand or ")"
        /// before them, so an empty call like "f()" is rejected.
        /// </summary>
        private bool IsItemsSequenceOk(ExpressionItem prev, ExpressionItem current)
        {
            if (current == null) return false;
            switch (current.Type)
            {
                case ExpressionItemType.Numeric:
                case ExpressionItemType.Variable:
                    if (prev != null && (prev.Type != ExpressionItemType.Operator &&
                        prev.Type != ExpressionItemType.OpenBracket &&
                        prev.Type != ExpressionItemType.OpenBracketForFunction &&
                        prev.Type != ExpressionItemType.Comma))
                        return false;
                    break;
                case ExpressionItemType.Operator:
                    // Unary minus is accepted at the start, right after either kind of "(", or
                    // after a comma. "2*-3" is still rejected because here the previous item is an
                    // operator.
                    if (current.Text == "-")
                    {
                        if (prev == null || (prev != null && prev.Type == ExpressionItemType.OpenBracket) ||
                            (prev != null && prev.Type == ExpressionItemType.OpenBracketForFunction) ||
                            (prev != null && prev.Type == ExpressionItemType.Comma))
                            return true;
                    }
                    if (prev == null || (prev.Type != ExpressionItemType.Numeric && prev.Type != ExpressionItemType.Variable && prev.Type != ExpressionItemType.CloseBracket))
                        return false;
                    break;
                case ExpressionItemType.OpenBracket:
                    if (prev != null && (prev.Type != ExpressionItemType.Operator &&
                        prev.Type != ExpressionItemType.OpenBracket &&
                        prev.Type != ExpressionItemType.OpenBracketForFunction &&
                        prev.Type != ExpressionItemType.Comma))
                        return false;
                    break;
                case ExpressionItemType.OpenBracketForFunction:
                    // A function's bracket can only follow the function name, which holds because
                    // Parse retags only in that case.
                    if (prev == null || prev.Type != ExpressionItemType.Function)
                        return false;
                    break;
                case ExpressionItemType.CloseBracket:
                    if (prev == null || (prev.Type != ExpressionItemType.Variable &&
                        prev.Type != ExpressionItemType.Numeric &&
                        prev.Type != ExpressionItemType.CloseBracket))
                        return false;
                    break;
                case ExpressionItemType.Comma:
                    if (prev == null || (prev.Type != ExpressionItemType.Variable &&
                        prev.Type != ExpressionItemType.Numeric &&
                        prev.Type != ExpressionItemType.CloseBracket))
                        return false;
                    break;
                case ExpressionItemType.Function:
                    if (prev != null && (prev.Type != ExpressionItemType.Operator &&
                        prev.Type != ExpressionItemType.OpenBracketForFunction &&
                        prev.Type != ExpressionItemType.OpenBracket &&
                        prev.Type != ExpressionItemType.Comma))
                        return false;
                    break;
                default:
                    // Any other item type, including an unrecognized one, is rejected.
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Класс для поддержки контекстов при разборе арифметических 
    /// выражений с поддержкой функций, скобок, приоритетов операций
    /// </summary>
    internal class ExpressionContexHolder
    {
        /// <summary>
        /// Bottom entry is the outer context with a null reason, pushed in the constructor; every
        /// later context sits above it and is removed in LIFO order.
        /// </summary>
        private readonly ConcurrentStack<ExpressionContext> _stackOfContext;

        /// <summary>
        /// не менять !!!
        /// </summary>
        private readonly NodeFactory _nodeFactory;

        public ExpressionContexHolder(NodeFactory nodeFactory)
        {
            _nodeFactory = nodeFactory;

            _stackOfContext = new ConcurrentStack<ExpressionContext>();
            var outerContext = new ExpressionContext(null);
            _stackOfContext.Push(outerContext);
        }

        /// <summary>
        /// Возвращает запись, определившую текущий контекст
        /// </summary>
        /// <returns></returns>
        public ExpressionItem GetCurrentContextReason()
        {
            // The reason is the item that opened the context, and it is null for the outer
            // context.
            ExpressionContext cntx = null;
            _stackOfContext.TryPeek(out cntx);

            if (cntx == null)
                throw new Exception("Ошибка в выражении");

            return cntx.ContextReasonItem;
        }

        /// <summary>
        /// Succeeds only when just the outer context remains with no pending operators and exactly
        /// one node, which is popped and returned.
        /// </summary>
        public INode GetResultNode()
        {
            ExpressionContext cntx = null;
            _stackOfContext.TryPeek(out cntx);

            if (cntx == null)
                throw new Exception("Ошибка в выражении");

            if (_stackOfContext.Count > 1)
            {
                string strContextReason = "";
                if (cntx.ContextReasonItem != null)
                    strContextReason = String.Format("для контекста '{0}' на позиции {1}", cntx.ContextReasonItem.Text, cntx.ContextReasonItem.Position);
                // Names the item that opened the innermost unclosed context, e.g. "(" and its
                // position for "(a".
                throw new Exception(String.Format("Незавершенное выражение {0}", strContextReason));
            }

            if (cntx.OperationStack.IsEmpty == false || cntx.NodeStack.Count != 1)
                throw new Exception("Ошибка в выражении");

            INode res;
            cntx.NodeStack.TryPop(out res);
            return res;
        }

        /// <summary>
        /// Добавляет новый контекст к стеку контекстов 
        /// </summary>
        /// <param name="contextReason"></param>
        public void StartNewContext(ExpressionItem contextReason)
        {
            ExpressionContext cntx = new ExpressionContext(contextReason);
            _stackOfContext.Push(cntx);
        }



        /// <summary>
        /// Завершает текущий контекст (в текущий контекст копируется 
        /// результирующий узел, контекст удаляется из стека контекстов)
        /// </summary>
        public void FinishCurrentContext()
        {
            // Expects CombineContextToNode to have run, so the context holds one node. That node
            // is moved into the context underneath, and a context left empty, such as "()", throws
            // here.
            ExpressionContext currentContext = null;
            _stackOfContext.TryPop(out currentContext);
            if (currentContext == null)
                throw new Exception("Ошибка в выражении");

            INode res = null;
            currentContext.NodeStack.TryPop(out res);
            if (res == null || currentContext.OperationStack.IsEmpty == false)
                throw new Exception("Несочетаемое количество операторов и операндов");

            ExpressionContext newCurrentContext = null;
            _stackOfContext.TryPeek(out newCurrentContext);
            // Reached when the popped context was the outer one, with nothing underneath to
            // receive the node.
            if (newCurrentContext == null)
                throw new Exception("Ошибка в выражении");

            newCurrentContext.NodeStack.Push(res);
        }

        /// <summary>
        /// Заверщает обработку участка выражения для функций (собирает из операнда 
        /// и контекста аргументов результирующую функцию в выражении). 
        /// Этот метод необходимо вызывать после CombineContextToNode().
        /// </summary>
        public void CheckFinishFunction()
        {
            // Acts only when the context on top was opened by a function name; it pops that
            // context and turns its nodes into the function's arguments.
            ExpressionContext currentContext = null;
            _stackOfContext.TryPeek(out currentContext);
            if (currentContext == null)
                throw new Exception("Ошибка в выражении");

            if (currentContext.ContextReasonItem?.Type == ExpressionItemType.Function)
            {
                _stackOfContext.TryPop(out currentContext);
                ExpressionItem operatorItem = null;
                currentContext.OperationStack.TryPop(out operatorItem);
                if (operatorItem == null || operatorItem.Type != ExpressionItemType.Function)
                    throw new Exception("Ошибка в записи функции");
                List<INode> funcArgsNodes = new List<INode>();
                INode funcArgNode;
                // All nodes left in the function context are arguments, one per comma-separated
                // part, and the stack yields the last one first.
                while (currentContext.NodeStack.TryPop(out funcArgNode))
                {
                    funcArgsNodes.Add(funcArgNode);
                }
                // Restores left-to-right order: for f(a,b) the pops give b then a, and reversing
                // gives a, b.
                funcArgsNodes.Reverse();

                var funcNode = _nodeFactory.CreateFunction(operatorItem.Text, funcArgsNodes);
                string funcError;
                // The function node validates its own arguments, for example their count; its
                // error text is appended to the message.
                if (!funcNode.CheckIsOk(out funcError))
                    throw new Exception(String.Format("Ошибка функции '{0}' на позиции {1}: {2}", operatorItem.Text, operatorItem.Position, funcError));

                ExpressionContext outerContext = null;
                _stackOfContext.TryPeek(out outerContext);
                if (outerContext == null)
                    throw new Exception("Ошибка в выражении");

                outerContext.NodeStack.Push(funcNode);
            }

        }

        /// <summary>
        /// Собирает контексты с учетом приоритетов операций
        /// </summary>
        public void CombineContextToNode()
        {
            // Function contexts are skipped so that the function item stays on their operator
            // stack for CheckFinishFunction.
            ExpressionContext currentContext = null;
            _stackOfContext.TryPeek(out currentContext);
            if (currentContext == null)
                throw new Exception("Ошибка в выражении");

            if (currentContext.ContextReasonItem?.Type == ExpressionItemType.Function)
                return;

            ExpressionItem operatorItem = null;
            // AddOperatorToContext leaves operators in strictly rising priority from bottom to
            // top, so popping applies the highest first. For "a+b*c" the stacks hold [+,*] and
            // [a,b,c]: "*" makes b*c, then "+" makes a+(b*c).
            while (currentContext.OperationStack.TryPop(out operatorItem))
            {
                if (operatorItem.Type == ExpressionItemType.Operator)
                {
                    INode rightNode = null;
                    // The right operand is popped first because it was pushed last.
                    currentContext.NodeStack.TryPop(out rightNode);

                    INode leftNode = null;
                    currentContext.NodeStack.TryPop(out leftNode);
                    if (leftNode == null || rightNode == null)
                        throw new Exception(String.Format("Около оператора '{0}' на позиции {1}: не хватает операнда", operatorItem.Text, operatorItem.Position));

                    var operNode = _nodeFactory.CreateOperator(operatorItem.Text, leftNode, rightNode);
                    string operrror;
                    if (!operNode.CheckIsOk(out operrror))
                        throw new Exception(String.Format("Ошибка около оператора '{0}' на позиции {1}: {2}", operNode.Name, operatorItem.Position, operrror));

                    currentContext.NodeStack.Push(operNode);
                }
                else
                    throw new Exception("Ошибка в выражении");
            }

            // More than one node left means operands that no operator joined.
            if (currentContext.NodeStack.Count > 1)
            {
                string whereStr = "";
                if (currentContext.ContextReasonItem != null)
                    whereStr = String.Format(" в контексте после '{0}' на позиции {1}", currentContext.ContextReasonItem.Text, currentContext.ContextReasonItem.Position);
                throw new Exception(String.Format("Несочетаемое количество операторов и операндов{0}", whereStr));
            }
        }
        /// <summary>
        /// Добавляет в текущий контекст оператор
        /// </summary>
        /// <param name="operatorItem">запись, обозначающая оператор</param>
        public void AddOperatorToContext(ExpressionItem operatorItem)
        {
            // Reduces earlier operators of equal or higher priority, then pushes the new one, as
            // in a shunting-yard step.
            ExpressionContext currentContext = null;
            _stackOfContext.TryPeek(out currentContext);
            if (currentContext == null)
                throw new Exception("Ошибка в выражении");

            //Поддержка унарного минуса
            if (operatorItem.Text == "-" && currentContext.NodeStack.IsEmpty && currentContext.OperationStack.IsEmpty)
                currentContext.NodeStack.Push(new ConstNode(0));

            ExpressionItem prevOp = null;
            while (currentContext.OperationStack.TryPeek(out prevOp))
            {
                // The compatibility check runs before the priority comparison, so mixing
                // categories throws even where priorities would not force a reduction.
                if (!CheckOperatorsAreCompatible(prevOp.Text, operatorItem.Text))
                    throw new Exception(String.Format("Оператор '{0}' на позиции {1} нельзя совмещать с оператором '{2}'", operatorItem.Text, operatorItem.Position, prevOp.Text));
                //если у текущего операторра приоритет больше - его не следует обрабатывать
                if (GetOperationPriority(prevOp.Text) < GetOperationPriority(operatorItem.Text))
                    break;
                // Equal priority also reduces, which makes every operator left-associative:
                // "a-b-c" is (a-b)-c and "2^3^2" is (2^3)^2.
                INode rightNode = null;
                currentContext.NodeStack.TryPop(out rightNode);

                INode leftNode = null;
                currentContext.NodeStack.TryPop(out leftNode);
                if (leftNode == null || rightNode == null)
                    throw new Exception(String.Format("Около оператора '{0}' на позиции {1}: не хватает операнда", prevOp.Text, prevOp.Position));

                var operNode = _nodeFactory.CreateOperator(prevOp.Text, leftNode, rightNode);
                string operrror;
                if (!operNode.CheckIsOk(out operrror))
                    throw new Exception(String.Format("Ошибка около оператора '{0}' на позиции {1}: {2}", operNode.Name, prevOp.Position, operrror));

                currentContext.NodeStack.Push(operNode);
                // The operator was only peeked above, so it is removed here once its node is
                // built.
                currentContext.OperationStack.TryPop(out prevOp);
            }
            currentContext.OperationStack.Push(operatorItem);

        }


        /// <summary>
        /// Возвращает целочисленное значение приоритета операции
        /// </summary>
        /// <param name="operationName"></param>
        /// <returns></returns>
        private int GetOperationPriority(string operationName)
        {
            // Math and logic operators have separate scales, +,- at 1, *,/ at 2 and ^ at 3, then
            // or at 1, and at 2 and comparisons at 3. Any other name throws.
            if (operationName == "+" || operationName == "-")
                return 1;
            if (operationName == "*" || operationName == "/")
                return 2;
            if (operationName == "^")
                return 3;
            if (operationName == "or")
                return 1;
            if (operationName == "and")
                return 2;
            if (operationName == ">" || operationName == ">=" ||
                operationName == "<" || operationName == "<=" ||
                operationName == "<>" || operationName == "=")
                return 3;
            throw new Exception(String.Format("Неизвестный тип операции '{0}'", operationName));

        }

        /// <summary>
        /// При необходимости изменить, описать все случаи несовместимости 
        /// операторов (см. GetOperationPriority() )
        /// </summary>
        /// <param name="oper1"></param>
        /// <param name="oper2"></param>
        /// <returns></returns>
        private bool CheckOperatorsAreCompatible(string oper1, string oper2)
        {
            // Order matters: two comparison operators in one context, as in "a<b<c", are rejected
            // even if the factory also counts them as bool operator names. Otherwise a pair is
            // allowed only when both are bool operators or both are math operators.
            if (_nodeFactory.CheckIsBoolComparationOperatorName(oper1) && _nodeFactory.CheckIsBoolComparationOperatorName(oper2))
                return false;
            if (_nodeFactory.CheckIsBoolOperatorName(oper1) && _nodeFactory.CheckIsBoolOperatorName(oper2))
                return true;
            if (_nodeFactory.CheckIsMathOperatorName(oper1) && _nodeFactory.CheckIsMathOperatorName(oper2))
                return true;
            return false;
        }

        /// <summary>
        /// Adds an operand to the context on top of the stack.
        /// </summary>
        public void PushNode(INode node)
        {
            ExpressionContext currentContext = null;
            _stackOfContext.TryPeek(out currentContext);
            if (currentContext == null)
                throw new Exception("Ошибка в выражении");

            currentContext.NodeStack.Push(node);
        }

        /// <summary>
        /// Used for function items, which bypass the priority reduction done for operators.
        /// </summary>
        public void PushOperation(ExpressionItem operation)
        {
            ExpressionContext currentContext = null;
            _stackOfContext.TryPeek(out currentContext);
            if (currentContext == null)
                throw new Exception("Ошибка в выражении");

            currentContext.OperationStack.Push(operation);
        }
    }

    /// <summary>
    /// Класс обозначает контекст узла
    /// </summary>
    internal class ExpressionContext
    {
        /// <summary>
        /// Запись, определившая текущий контекст
        /// </summary>
        public readonly ExpressionItem ContextReasonItem;

        /// <summary>
        /// Operands and nodes built so far in this context.
        /// </summary>
        public readonly ConcurrentStack<INode> NodeStack;
        /// <summary>
        /// Pending operators in rising priority; in a function context it holds the function item.
        /// </summary>
        public readonly ConcurrentStack<ExpressionItem> OperationStack;

        public ExpressionContext(ExpressionItem contextReasonItem)
        {
            NodeStack = new ConcurrentStack<INode>();
            OperationStack = new ConcurrentStack<ExpressionItem>();
            ContextReasonItem = contextReasonItem;
        }
    }
}
