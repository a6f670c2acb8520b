/*
 * Reports battery charging from a discrete sensor. It replaces the generic on and off text with
 * charging-specific localized strings and shows a no-data string for null, so the base fallback is
 * never reached.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BatteryCharging
{
    public class BatteryCharingSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType 
        { 
            get { return SensorType.BatteryCharging; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Properties.Resources.Sensors_BatteryCharging_DisplayText_On;

            if (value == false)
                return Properties.Resources.Sensors_BatteryCharging_DisplayText_Off;

            return Properties.Resources.Sensors_BatteryCharging_DisplayText_NoData;
        }
    }

}
