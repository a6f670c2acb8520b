/*
 * Reports the break system state from a discrete sensor. It uses its own localized on, off and
 * no-data strings in place of the generic discrete text, so null values never reach the base
 * fallback.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BreakSystem
{
    public class BreakSystemSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType 
        { 
            get { return SensorType.BreakSystem; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Properties.Resources.Sensors_BreakSystem_DisplayText_On;

            if (value == false)
                return Properties.Resources.Sensors_BreakSystem_DisplayText_Off;

            return Properties.Resources.Sensors_BreakSystem_DisplayText_NoData;
        }
    }
}
