/*
 * Discrete sensor mapping true, false and a missing value to three resource texts, giving null its
 * own no-data text rather than the base class text.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.SeatBeltLoaders
{
    public class SeatBeltLoadersSensor : DiscreteWrapperSensor
    {
        #region Public methods

        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.SeatBeltLoaders; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Properties.Resources.Sensors_SeatBeltLoaders_DisplateText_On;
            }

            if (value == false)
            {
                return Properties.Resources.Sensors_SeatBeltLoaders_DisplateText_Off;
            }

            // Reached only when the value is null.
            return Properties.Resources.Sensors_SeatBeltLoaders_DisplateText_NoData;
        }

        #endregion Public methods
    }
}
