/*
 * Discrete sensor with resource texts for true and false, leaving a missing value to the base
 * class.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Movement
{
    public class MovementSensor:DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.Movement; }
        }

        public string TextDescription { get; set; }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.MovementSensor_DisplayText_On;
            }

            if (value == false)
            {
                return Resources.MovementSensor_DisplayText_Off;
            }

            // Only null reaches this line.
            return base.GetDisplayText(value);
        }
    }
}
