/*
 * Emergency-lighting logical sensor on the discrete wrapper; its display text is a localized on,
 * off or no-data string chosen from the nullable reading.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.EmergencyLighting
{
    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class EmergencyLightingSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.EmergencyLighting;
            }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Resources.Sensors_EmergencyLighting_DisplayText_On;

            if (value == false)
                return Resources.Sensors_EmergencyLighting_DisplayText_Off;

            // Null readings fall through to the no-data text.
            return Resources.Sensors_EmergencyLighting_DisplayText_NoData;
        }
    }
}
