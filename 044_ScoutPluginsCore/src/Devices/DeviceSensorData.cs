/*
 * Immutable value holding one sensor reading: its source type and port, a CLR type tag, and the
 * value boxed as System.ValueType.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Devices
{
    public struct DeviceSensorData
    {
        /// <summary>
        /// Nothing here checks that the type tag matches the value; the message builder sets both
        /// together.
        /// </summary>
        public DeviceSensorData(DeviceSensorDataType dataSourceType, ushort sensorPort, ClrType valueType, System.ValueType value)
            : this()
        {
            DataSourceType = dataSourceType;
            SensorPort = sensorPort;
            ValueType = valueType;
            Value = value;
        }

        public ClrType ValueType { get; private set; }
        public System.ValueType Value { get; private set; }
        public DeviceSensorDataType DataSourceType { get; private set; }
        public ushort SensorPort { get; private set; }

    }
}
