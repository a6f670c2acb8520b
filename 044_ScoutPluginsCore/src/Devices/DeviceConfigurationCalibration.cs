/*
 * Serializable pairing of an analog sensor port with its calibration table. Both values are set
 * once in the constructor and are read-only to other code afterwards.
 */
using System.Runtime.Serialization;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Devices
{
    [DataContract]
    public class DeviceConfigurationCalibration
    {
        public DeviceConfigurationCalibration(int sensorPort, CalibrationTable calibrationTable)
        {
            this.AnalogSensorPort = sensorPort;
            this.CalibrationTable = calibrationTable;
        }

        [DataMember]
        public int AnalogSensorPort { get; private set; }

        [DataMember]
        public CalibrationTable CalibrationTable { get; private set; }
    }
}
