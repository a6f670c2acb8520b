/*
 * Discrete wrapper sensor reported as the TankChamberTrailer type, mapping true, false and no
 * reading to three resource texts of its own.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTrailer
{
    public class TankChamberTrailerSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return SensorType.TankChamberTrailer; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.Sensors_TankChamberTrailer_DisplayText_On;
            }
            else if (value == false)
            {
                return Resources.Sensors_TankChamberTrailer_DisplayText_Off;
            }

            // A null value gets a dedicated no-data text instead of the base class's text.
            return Resources.Sensors_TankChamberTrailer_DisplayText_NoData;
        }
    }
}
