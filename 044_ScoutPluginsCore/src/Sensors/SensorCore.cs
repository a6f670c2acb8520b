namespace Scout.Plugins.Core.Sensors
{
    /// <summary>
    /// Per-day 64-bit counters of the core that a terminal's online data can carry as sensors.
    /// </summary>
    public static class SensorCore
    {
        public const SensorType DAY_U64_LOCAL = SensorType.DayU64Local;

        public const SensorType DAY_U64_PAKETS = SensorType.DayU64Pakets;
    }
}
