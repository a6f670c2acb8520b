/*
 * Discrete sensor with its own texts for true and false.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ParkingLights
{
    public class ParkingLightsSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.ParkingLights; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.ParkingLightsSensor_DisplayText_On;
            }
            
            if (value == false)
            {
                return Resources.ParkingLightsSensor_DisplayText_Off;
            }

            // A null value falls back to the base class text.
            return base.GetDisplayText(value);
        }
    }
}
