/*
 * Discrete sensor mapping true, false and a missing value to three resource texts, with a separate
 * no-data text for null.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Stop
{
    public class StopSensor : DiscreteWrapperSensor
    {
        #region Public methods

        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.Stop; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.Sensors_Stop_DisplayText_On;
            }

            if (value == false)
            {
                return Resources.Sensors_Stop_DisplayText_Off;
            }

            // Reached only when the value is null.
            return Resources.Sensors_Stop_DisplayText_NoData;
        }

        #endregion Public methods
    }
}
