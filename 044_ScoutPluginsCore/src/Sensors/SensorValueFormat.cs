namespace Scout.Plugins.Core.Sensors
{
    /// <summary>
    /// Value and RawValue pick the computed value or the raw value, matching GetSensorValue and
    /// GetSensorRawValue; the charts ask for the original or the converted value, the fuel settings
    /// for the values with their timestamps.
    /// </summary>
    public enum SensorValueFormat : byte
    {
        None = 0,
        Value,
        RawValue,
        Original,
        Converted,
        TimestampAndValue,
        // The value with its unit abbreviation, as the charts of the computed data show it.
        ValueWithAbbreviation
    }
}
