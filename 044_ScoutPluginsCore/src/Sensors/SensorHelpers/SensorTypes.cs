namespace Scout.Plugins.Core.Sensors.SensorHelpers
{
    /// <summary>
    /// The sensor types the logical sensors take their source sensors from.
    /// </summary>
    public static class SensorTypes
    {
        public const SensorType IgnitionSensor = SensorType.Ignition;

        public const SensorType BankSensor = SensorType.BankSensor;
    }
}
