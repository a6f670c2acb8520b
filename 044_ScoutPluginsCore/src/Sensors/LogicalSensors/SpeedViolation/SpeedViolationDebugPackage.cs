namespace Scout.Plugins.Core.Sensors.LogicalSensors.SpeedViolation
{
    /// <summary>
    /// Пакет данных нарушения скоростного режима для отладочных целей.
    /// </summary>
    public class SpeedViolationDebugPackage
    {
        /// <summary>
        /// Время точки.
        /// </summary>
        public uint PointTime { get; set; }

        /// <summary>
        /// Широта.
        /// </summary>
        public int Latitude { get; set; }

        /// <summary>
        /// Долгота.
        /// </summary>
        public int Longitude { get; set; }

        /// <summary>
        /// Идентификатор геозоны.
        /// </summary>
        public uint GeofenceUid { get; set; }

        /// <summary>
        /// Скорость.
        /// </summary>
        public ushort Speed { get; set; }

        /// <summary>
        /// Пороговая скорость 1.
        /// </summary>
        public ushort SpeedThreshold1 { get; set; }

        /// <summary>
        /// Пороговая скорость 2.
        /// </summary>
        public ushort SpeedThreshold2 { get; set; }

        /// <summary>
        /// Нарушение скорости.
        /// </summary>
        public byte SpeedViolation { get; set; }

        /// <summary>
        /// Время обпроцессирования.
        /// </summary>
        public ushort ProcessingTime { get; set; }
    }
}
