namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumption
{
    using System;

    /// <summary>
    ///     Точка графика топлива.
    /// </summary>
    public struct IxvozoConsumptionSlicePoint
    {
        #region Constructors and Destructors

        /// <summary>
        /// Инициализирует экземпляр точки графика.
        /// </summary>
        /// <param name="timestampUtc">
        /// Временная метка.
        /// </param>
        /// <param name="totalFuelVolumeL">
        /// Объем топлива (остаток на данный момент).
        /// </param>
        public IxvozoConsumptionSlicePoint(DateTime timestampUtc, double totalFuelVolumeL)
            : this()
        {
            // The timestamp is stored as given, with no UTC conversion, and the standard writer
            // later truncates it to whole milliseconds.
            this.TimestampUtc = timestampUtc;
            // The remaining fuel volume in litres at this moment, not a change since the previous
            // point.
            this.TotalFuelVolumeL = totalFuelVolumeL;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Возвращает временную метку.
        /// </summary>
        public DateTime TimestampUtc { get; private set; }

        /// <summary>
        /// Возвращает объем топлива (остаток на данный момент).
        /// </summary>
        public double TotalFuelVolumeL { get; private set; }
        #endregion
    }
}
