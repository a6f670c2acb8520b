/*
 * Pairs a sensor type with a sensor number; RdmReportSettings keys one of these per byte slot.
 */
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.CoreReports.Rdm
{
    public class RdmReportSensorDefinition
    {
        public RdmReportSensorDefinition(SensorType sensorType, int sensorNumber)
        {
            SensorType = sensorType;
            SensorNumber = sensorNumber;
        }

        public SensorType SensorType { get; set; }

        public int SensorNumber { get; set; }
    }
}
