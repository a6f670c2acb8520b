namespace Scout.Plugins.Core.Sensors
{
    /// <summary>
    /// Picks the computed value or the raw value, matching GetSensorValue and GetSensorRawValue.
    /// </summary>
    public enum SensorValueFormat : byte
    {
        None = 0,
        Value,
        RawValue
    }
}
