namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor
{
    using System;

    /// <summary>
    ///     Точка графика топлива.
    /// </summary>
    public struct IxvozoConsumptionMotorSlicePoint
    {
        #region Constructors and Destructors

        /// <summary>
        /// Инициализирует экземпляр класса графика точки графика.
        /// </summary>
        /// <param name="timestampUtc">
        /// Временная метка.
        /// </param>
        /// <param name="totalFuelVolumeL">
        /// Объем топлива (остаток на данный момент).
        /// </param>
        public IxvozoConsumptionMotorSlicePoint(DateTime timestampUtc, double totalFuelVolumeL)
            : this()
        {
            // The value is kept as given, and the name does not force the DateTime kind to UTC.
            this.TimestampUtc = timestampUtc;
            // The remaining volume at the timestamp, in litres.
            this.TotalFuelVolumeL = totalFuelVolumeL;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Возвращает или задает временную метку.
        /// </summary>
        public DateTime TimestampUtc { get; private set; }

        /// <summary>
        /// Возвращает или задает объем топлива (остаток на данный момент).
        /// </summary>
        public double TotalFuelVolumeL { get; private set; }
        #endregion
    }
}
