/*
 * Pairs a sensor, which may be null, with an enabled flag that every new item starts with set to
 * true.
 */
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel
{
    public class FuelLevelSensorItem
    {
        public FuelLevelSensorItem(Sensor sensor = null)
        {
            Sensor = sensor;
            IsEnabled = true;
        }

        public Sensor Sensor
        {
            get;
            set;
        }

        public bool IsEnabled
        {
            get;
            set;
        }
    }
}
