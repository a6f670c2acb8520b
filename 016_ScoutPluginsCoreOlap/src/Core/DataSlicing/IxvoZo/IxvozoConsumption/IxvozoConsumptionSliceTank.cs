namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption
{
    using System.Collections.Generic;

    /// <summary>
    /// Информация о графике расхода топлива для бункера топливного трекера.
    /// </summary>
    public class IxvozoConsumptionSliceTank
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса графика расхода топлива для бункера.
        /// </summary>
        /// <param name="initialConsumptionPoint">Точка остатка топлива в начале периода.</param>
        /// <param name="consumptionPoints">
        /// Последовательность точек графика расхода топлива. Вместе с точкой остатка.
        /// </param>
        public IxvozoConsumptionSliceTank(
            IxvozoConsumptionSlicePoint? initialConsumptionPoint,
            IReadOnlyList<IxvozoConsumptionSlicePoint> consumptionPoints)
        {
            // The initial point may be null when there is no known starting level.
            this.InitialConsumptionPoint = initialConsumptionPoint;
            // Stored as passed; null is allowed here, and both writers turn it into an empty list.
            this.ConsumptionPoints = consumptionPoints;
        }

        /// <summary>
        /// Возвращает точку остатка топлива в начале периода. Может равняться null.
        /// </summary>
        public IxvozoConsumptionSlicePoint? InitialConsumptionPoint { get; private set; }

        /// <summary>
        /// Возвращает последовательность точек графика расхода топлива.
        /// </summary>
        public IReadOnlyList<IxvozoConsumptionSlicePoint> ConsumptionPoints { get; private set; }
    }
}
