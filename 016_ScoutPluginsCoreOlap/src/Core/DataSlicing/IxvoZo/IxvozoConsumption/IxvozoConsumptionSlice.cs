namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption
{
    using System.Collections.Generic;

    using Scout.Plugins.Core.Olap.DataSlicing;

    /// <summary>
    /// Слепок данных модуля топлива: данные графика изменения остатка (расхода) топлива.
    /// </summary>
    public class IxvozoConsumptionSlice : ISliceData
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса слепка данных.
        /// </summary>
        /// <param name="tanks">Информация о бункерах.</param>
        public IxvozoConsumptionSlice(
            IReadOnlyDictionary<ushort, IxvozoConsumptionSliceTank> tanks)
        {
            // A null tank map is replaced by an empty dictionary, so Tanks is never null after
            // construction and writers can read its Count directly.
            this.Tanks = tanks ?? new Dictionary<ushort, IxvozoConsumptionSliceTank>();
        }

        /// <summary>
        /// Информация об остатке топлива в бункерах.
        /// Пары: бункер, точки графика (время, объем).
        /// </summary>
        public IReadOnlyDictionary<ushort, IxvozoConsumptionSliceTank> Tanks { get; private set; }
    }
}
