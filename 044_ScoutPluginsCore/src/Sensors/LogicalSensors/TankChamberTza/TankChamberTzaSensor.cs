/*
 * Discrete wrapper sensor reported as the TankChamberTza type, mapping true, false and no reading
 * to three resource texts of its own.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTza
{
    public class TankChamberTzaSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return SensorType.TankChamberTza; }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.Sensors_TankChamberTza_DisplayText_On;
            }
            else if (value == false)
            {
                return Resources.Sensors_TankChamberTza_DisplayText_Off;
            }

            // A null value gets a dedicated no-data text instead of the base class's text.
            return Resources.Sensors_TankChamberTza_DisplayText_NoData;
        }
    }
}
