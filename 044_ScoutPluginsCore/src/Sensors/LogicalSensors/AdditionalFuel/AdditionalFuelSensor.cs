/*
 * Discrete wrapper sensor reported as the additional-fuel type. It has its own on and off display
 * texts and a static helper that reads a stored SensorValue back as a nullable bool.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.AdditionalFuel
{
    public class AdditionalFuelSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return SensorType.AdditionalFuelSensor; }
        }

        public new static bool? GetValue(SensorValue value)
        {
            return GetValue<bool>(value);
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Properties.Resources.AdditionalFuelSensor_DisplayText_On;
            }

            if (value == false)
            {
                return Properties.Resources.AdditionalFuelSensor_DisplayText_Off;
            }

            // A null value gets the base class's text.
            return base.GetDisplayText(value);
        }
    }
}
