/*
 * Discrete wrapper sensor reported as the alert-button type; it adds only a static helper that
 * reads a stored SensorValue back as a nullable bool.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.AlertButton
{
    /// <summary>
    /// Represents AlertButton sensor.
    /// </summary>
    public class AlertButtonSensor : DiscreteWrapperSensor
    {
        #region Overrides of DiscreteWrapperSensor.

        public override SensorType SensorType
        {
            get { return SensorType.AlertButton; }
        }

        #endregion

        public new static bool? GetValue(SensorValue value)
        {
            return GetValue<bool>(value);
        }
    }
}
