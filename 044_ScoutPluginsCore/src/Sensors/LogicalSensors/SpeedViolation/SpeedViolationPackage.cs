namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation
{
    /// <summary>
    /// Пакет данных о нарушении скоростного режима.
    /// </summary>
    public class SpeedViolationPackage
    {
        /// <summary>
        /// Идентификатор геозоны.
        /// </summary>
        public uint GeofenceUid { get; set; }

        /// <summary>
        /// Пороговая скорость 1.
        /// </summary>
        public ushort SpeedThreshold1 { get; set; }

        /// <summary>
        /// Пороговая скорость 2.
        /// </summary>
        public ushort SpeedThreshold2 { get; set; }

        /// <summary>
        /// Признак 1-го порога нарушения скорости.
        /// </summary>
        public byte SpeedViolation1 { get; set; }

        /// <summary>
        /// Признак 2-го порога нарушения скорости.
        /// </summary>
        public byte SpeedViolation2 { get; set; }

        /// <summary>
        /// Время обпроцессирования.
        /// </summary>
        public ushort ProcessingTime { get; set; }
    }
}
