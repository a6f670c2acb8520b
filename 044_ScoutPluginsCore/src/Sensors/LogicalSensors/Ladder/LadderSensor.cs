/*
 * Discrete sensor mapping true, false and a missing value to three resource texts. Unlike some
 * sibling sensors it never falls back to the base display text.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Ladder
{
    public class LadderSensor:DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.Ladder; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.Sensors_Ladder_DisplayText_On;
            }

            if (value == false)
            {
                return Resources.Sensors_Ladder_DisplayText_Off;
            }

            // Reached only when the value is null.
            return Resources.Sensors_Ladder_DisplayText_NoData;
        }
    }
}
