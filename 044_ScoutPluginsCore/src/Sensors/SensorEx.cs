namespace Scout.Plugins.Core.Sensors
{
    /// <summary>
    /// Per-day 64-bit counters of the terminal itself that its online data can carry as sensors.
    /// </summary>
    public static class SensorEx
    {
        public const SensorType DAY_U64_LOCAL_TERMINAL = SensorType.DayU64LocalTerminal;
    }
}
