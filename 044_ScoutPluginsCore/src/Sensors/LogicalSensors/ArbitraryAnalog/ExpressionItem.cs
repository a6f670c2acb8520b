namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Элемент формулы
    /// </summary>
    public class ExpressionItem
    {
        /// <summary>
        /// Тип
        /// </summary>
        public ExpressionItemType Type { get; set; }

        /// <summary>
        /// Текст элемента
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Позиция начала в формуле
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Получает вещественное значение для числовых элементов или null если оно недопустимо
        /// </summary>
        public double? DoubleValue { get; set; }

        /// <summary>
        /// Получает текст для отображения
        /// </summary>
        public string GetDisplayText()
        {
            // Variables are shown with their square brackets again, so the display text matches
            // what was typed in the formula.
            if (Type == ExpressionItemType.Variable)
            {
                return $"[{Text}]";
            }

            return Text;
        }
    }
}
