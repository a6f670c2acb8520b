/*
 * One sensor reading ready for display: its value and name are already text, and the sensor is
 * identified by its type and number. The properties have private setters and are set only through
 * the constructor. UsedImplicitly tells JetBrains tooling that the getters are read indirectly.
 */
using JetBrains.Annotations;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.FullOnlineData
{
    public class FullOnlineDataSensorValue
    {
        public FullOnlineDataSensorValue(string displaySensorValue, 
            string displaySensorName,
            SensorType sensorType,
            ushort sensorNumber)
        {
            DisplaySensorValue = displaySensorValue;
            DisplaySensorName = displaySensorName;
            SensorType = sensorType;
            SensorNumber = sensorNumber;
        }

        [UsedImplicitly]
        public string DisplaySensorValue { get; private set; }
        [UsedImplicitly]
        public string DisplaySensorName { get; private set; }
        [UsedImplicitly]
        public SensorType SensorType { get; private set; }
        [UsedImplicitly]
        public ushort SensorNumber { get; private set; }
    }
}
