namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor
{
    using System.Collections.Generic;

    /// <summary>
    /// Информация о периоде за который отображается график для 
    /// бункера топливного трекера.
    /// </summary>
    public class IxvozoConsumptionMotorSlicePeriod
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса графика расхода топлива для бункера.
        /// </summary>
        /// <param name="initialConsumptionPoint">Точка остатка топлива в начале периода.</param>
        /// <param name="consumptionPoints">Последовательность точек графика расхода топлива.</param>
        public IxvozoConsumptionMotorSlicePeriod(
            IxvozoConsumptionMotorSlicePoint? initialConsumptionPoint,
            IReadOnlyList<IxvozoConsumptionMotorSlicePoint> consumptionPoints)
        {
            // A null initial point means no remaining-fuel value is known at the start of the
            // period.
            this.InitialConsumptionPoint = initialConsumptionPoint;
            // Stored as passed, even null; callers have to handle a null ConsumptionPoints
            // themselves.
            this.ConsumptionPoints = consumptionPoints;
        }

        /// <summary>
        /// Возвращает точку остатка топлива в начале периода. Может равняться null.
        /// </summary>
        public IxvozoConsumptionMotorSlicePoint? InitialConsumptionPoint { get; private set; }

        /// <summary>
        /// Возвращает последовательность точек графика расхода топлива.
        /// </summary>
        public IReadOnlyList<IxvozoConsumptionMotorSlicePoint> ConsumptionPoints { get; private set; }
    }
}
