/*
 * Discrete sensor mapping true, false and a missing value to three seat-belt resource texts, with
 * its own no-data text for null.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SeatBelt
{
    public class SeatBeltSensor : DiscreteWrapperSensor
    {
        #region Public methods

        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.SeatBelt; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Properties.Resources.Sensors_SeatBelt_DisplateText_On;
            }

            if (value == false)
            {
                return Properties.Resources.Sensors_SeatBelt_DisplateText_Off;
            }

            // Reached only when the value is null.
            return Properties.Resources.Sensors_SeatBelt_DisplateText_NoData;
        }
        #endregion
    }
}
