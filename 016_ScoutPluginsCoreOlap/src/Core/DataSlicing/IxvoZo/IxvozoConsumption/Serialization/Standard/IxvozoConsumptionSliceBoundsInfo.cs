namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption.Serialization.Standard
{
    /// <summary>
    /// Информация о границах изменения значений между точками графика.
    /// </summary>
    internal class IxvozoConsumptionSliceBoundsInfo
    {
        /// <summary>
        /// Возвращает или задает минимальное изменение времени между точек на графике.
        /// </summary>
        public long TimestampMinChangeMs { get; set; }

        /// <summary>
        /// Возвращает и задает максимальное изменение времени между точек на графике.
        /// </summary>
        public long TimestampMaxChangeMs { get; set; }

        /// <summary>
        /// Возвращает или задает максимальное изменение остатка топлива в одном бункере.
        /// </summary>
        public double TotalFuelMaxChangeL { get; set; }

        /// <summary>
        /// Возвращает или задает минимальное изменение остатка топлива в одном бункере.
        /// </summary>
        public double TotalFuelMinChangeL { get; set; }
    }
}
