/*
 * Discrete sensor that turns a true, false or missing reading into one of three resource texts. A
 * null value gets its own no-data text, not the base class text.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.MainBeam
{
    public class MainBeamSensor:DiscreteWrapperSensor
    {
        #region Public methods
        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.MainBeam; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.Sensors_MainBeam_DisplayText_On;
            }

            if (value == false)
            {
                return Resources.Sensors_MainBeam_DisplayText_Off;
            }

            // Reached only when the value is null.
            return Resources.Sensors_MainBeam_DisplayText_NoData;
        }
        #endregion
    }
}
