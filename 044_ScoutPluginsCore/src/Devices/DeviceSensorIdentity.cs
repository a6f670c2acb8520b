/*
 * Immutable key that identifies a sensor by source type and port, both required, with value
 * equality and matching == and != operators.
 */
using System;

namespace Scout.Plugins.Core.Devices
{
    public struct DeviceSensorIdentity : IEquatable<DeviceSensorIdentity>
    {
        public DeviceSensorDataType DataSourceType { get; private set; }
        public UInt16 SensorPort { get; private set; }

        #region Equality members

        public bool Equals(DeviceSensorIdentity other)
        {
            return (DataSourceType == other.DataSourceType) && (SensorPort == other.SensorPort);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // A boxed identity compares by value; null or any other type gives false.
            return obj is DeviceSensorIdentity && Equals((DeviceSensorIdentity)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The source type is cast to ushort before mixing. For example, type value 3 and
                // port 5 give 3 * 397 = 1191, and 1191 XOR 5 = 1186.
                return ((ushort)DataSourceType * 397) ^ SensorPort.GetHashCode();
            }
        }

        public static bool operator ==(DeviceSensorIdentity left, DeviceSensorIdentity right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DeviceSensorIdentity left, DeviceSensorIdentity right)
        {
            return !left.Equals(right);
        }

        #endregion

        #region Constructors

        public DeviceSensorIdentity(DeviceSensorDataType dataSourceType, UInt16 sensorPort)
            : this()
        {
            DataSourceType = dataSourceType;
            SensorPort = sensorPort;
        }

        #endregion

    }
}
