/*
 * Pairs a sensor type with an integer sensor number to identify one sensor.
 */
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public class RfdSelectedConsumptionSensor
    {
        public SensorType Type { get; set; }

        public int SensorNumber { get; set; }
    }
}
