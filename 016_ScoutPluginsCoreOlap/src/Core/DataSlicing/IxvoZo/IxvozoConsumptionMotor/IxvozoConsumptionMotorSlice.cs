namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor
{
    using System.Collections.Generic;

    using Scout.Plugins.Core.Olap.DataSlicing;

    /// <summary>
    /// Слепок данных графика расхода топлива для бункеров топливного трекера.
    /// </summary>
    public class IxvozoConsumptionMotorSlice : ISliceData
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса слепка данных.
        /// </summary>
        /// <param name="tanks">Информация о бункерах.</param>
        public IxvozoConsumptionMotorSlice(
            IReadOnlyDictionary<ushort, IxvozoConsumptionMotorSliceTank> tanks)
        {
            // A null tank map becomes an empty dictionary, so Tanks is never null after
            // construction.
            this.Tanks = tanks ?? new Dictionary<ushort, IxvozoConsumptionMotorSliceTank>();
        }

        /// <summary>
        /// Информация об остатке топлива в бункерах.
        /// Пары: Id бункера, данные графика.
        /// </summary>
        public IReadOnlyDictionary<ushort, IxvozoConsumptionMotorSliceTank> Tanks { get; private set; }
    }
}
