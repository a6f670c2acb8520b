namespace Scout.Plugins.Core.Sensors.SensorEvents
{
    /// <summary>
    /// The sensor types of the event sensors, as a sensor's SensorType carries them.
    /// </summary>
    public static class SensorTypeDto
    {
        public const SensorType SpecificDriversBehaviorEventSensor = SensorType.SpecificDriversBehaviorEventSensor;

        public const SensorType PrenotationEvent = SensorType.PrenotationEvent;
    }
}
