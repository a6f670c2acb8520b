/*
 * Value that names a sensor by an optional source type and an optional port. Equality treats two
 * missing parts as equal.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Devices
{
    public struct DeviceSensorInfo : IEquatable<DeviceSensorInfo>
    {
        [DataMember(EmitDefaultValue = false)]
        public DeviceSensorDataType? DataSourceType { get; private set; }
        [DataMember(EmitDefaultValue = false)]
        public UInt16? SensorPort { get; private set; }

        public DeviceSensorInfo(DeviceSensorDataType? dataSourceType, UInt16? sensorPort = null)
            : this()
        {
            this.SensorPort = sensorPort;
            this.DataSourceType = dataSourceType;
        }

        public override bool Equals(object obj)
        {
            return (obj is DeviceSensorInfo) ? this.Equals((DeviceSensorInfo)obj) : false;
        }

        public bool Equals(DeviceSensorInfo other)
        {
            // Source types are compared first, and ports only when those match. A missing value
            // equals only another missing value, so (type, null) differs from (type, 0).
            return other.DataSourceType.Equals(DataSourceType) ? other.SensorPort.Equals(SensorPort) : false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A missing part hashes to zero, the same as a port of 0; such values still
                // compare unequal and only share a hash bucket.
                return ((this.DataSourceType.HasValue ? this.DataSourceType.Value.GetHashCode() : 0) * 397) ^ (this.SensorPort.HasValue ? this.SensorPort.Value.GetHashCode() : 0);
            }
        }
    }
}
