using System.Collections.Generic;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Дерево выражения
    /// </summary>
    public class ExpressionTree
    {
        /// <summary>
        /// Инициализирует класс
        /// </summary>
        /// <param name="rootNode">Корневой узел</param>
        /// <param name="variables">Список переменных</param>
        public ExpressionTree(INode rootNode, Dictionary<string, VarNode> variables)
        {
            _rootNode = rootNode;
            _variables = variables;
        }

        /// <summary>
        /// Получает список всех переменных
        /// </summary>
        public Dictionary<string, VarNode> GetVariables()
        {
            // Returns the same dictionary that was passed in, so values set on its VarNode entries
            // change the next Calc result.
            return _variables;
        }

        /// <summary>
        /// Производит вычисление формулы
        /// </summary>
        public double? Calc()
        {
            // An empty tree with no root node gives null, the same result as a formula whose
            // inputs are missing.
            return _rootNode?.Calculate();
        }

        private readonly INode _rootNode;
        private readonly Dictionary<string, VarNode> _variables;
    }
}
