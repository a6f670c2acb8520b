/*
 * Check-engine logical sensor on the discrete wrapper that maps its nullable reading to one of
 * three localized resource strings for on, off and no data.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.CheckEngine
{
    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class CheckEngineSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.CheckEngine;
            }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Resources.Sensors_CheckEngine_DisplayText_On;

            if (value == false)
                return Resources.Sensors_CheckEngine_DisplayText_Off;

            // Reached only when the value is null, because true and false return above.
            return Resources.Sensors_CheckEngine_DisplayText_NoData;
        }
    }
}
