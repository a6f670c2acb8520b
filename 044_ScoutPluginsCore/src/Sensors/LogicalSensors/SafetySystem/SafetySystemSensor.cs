/*
 * Discrete sensor mapping true, false and a missing value to three resource texts, so every state,
 * including no data, has its own wording.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SafetySystem
{
    public class SafetySystemSensor:DiscreteWrapperSensor
    {
        #region Public methods

        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.SafetySystem; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Properties.Resources.Sensors_SafetySystem_DisplayText_On;
            }

            if (value == false)
            {
                return Properties.Resources.Sensors_SafetySystem_DisplayText_Off;
            }

            // Reached only when the value is null.
            return Properties.Resources.Sensors_SafetySystem_DisplayText_NoData;
        }

        #endregion
    }
}
