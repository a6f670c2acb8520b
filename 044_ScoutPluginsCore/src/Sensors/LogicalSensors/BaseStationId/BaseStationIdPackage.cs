namespace Scout.Plugins.Core.Sensors.LogicalSensors.BaseStationId
{
    /// <summary>
    /// Пакет данных идентификатора базовой станции
    /// </summary>
    public class BaseStationIdPackage
    {
        /// <summary>
        /// Идентификатор сети оператора
        /// </summary>
        public byte[] NetworkIdentifier { get; set; }

        /// <summary>
        /// Идентификатор локальной зоны БВ
        /// </summary>
        public uint LocalAreaCode { get; set; }

        /// <summary>
        /// Идентификатор ячейки БС
        /// </summary>
        public short CellIdentifier { get; set; }
    }
}
