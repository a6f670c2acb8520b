namespace Scout.Platform.Domain.Units.LogicRules.Items.Sensor
{
    /// <summary>
    /// Predefined types of the <see cref="LogicRuleItemSensor"/> value.
    /// </summary>
    public enum LogicRuleItemSensorValue
    {
        /// <summary>
        /// Off is 0 and On is 1. Reordering changes these values.
        /// </summary>
        Off,
        On
    }
}
