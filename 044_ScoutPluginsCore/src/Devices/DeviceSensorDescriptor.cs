/*
 * Mutable description of a sensor by an optional source type, an optional port and a name, with
 * value equality over all three. Either the type or the port may be left unset, and two
 * descriptors match only when they leave the same parts unset and agree on the rest.
 */
using System;

namespace Scout.Plugins.Core.Devices
{
    public class DeviceSensorDescriptor : IEquatable<DeviceSensorDescriptor>
    {
        public DeviceSensorDataType? DataSourceType { get; set; }
        public ushort? SensorPort { get; set; }

        public string Name { get; set; }

        #region Constructors

        public DeviceSensorDescriptor()
        {

        }

        public DeviceSensorDescriptor(DeviceSensorDataType? dataSourceType, ushort? sensorPort)
        {
            this.SensorPort = sensorPort;
            this.DataSourceType = dataSourceType;
        }

        public DeviceSensorDescriptor(DeviceSensorDataType? dataSourceType, ushort? sensorPort, string name)
        {
            this.SensorPort = sensorPort;
            this.DataSourceType = dataSourceType;
            this.Name = name;
        }

        #endregion

        #region Implementation IEquatable

        /// <summary>
        /// Copies all three properties into a new instance; they are values and an immutable
        /// string, so the copy shares nothing mutable with the original.
        /// </summary>
        public DeviceSensorDescriptor Clone()
        {
            return new DeviceSensorDescriptor()
            {
                DataSourceType = this.DataSourceType,
                SensorPort = this.SensorPort,
                Name = this.Name
            };
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived class never equals a
            // base-class instance through this overload.
            if (obj.GetType() != GetType()) return false;

            return Equals((DeviceSensorDescriptor)obj);
        }

        public bool Equals(DeviceSensorDescriptor other)
        {
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;

            // The name comparison is ordinal and case-sensitive, so descriptors whose names differ
            // only in case are unequal.
            return this.DataSourceType.Equals(other.DataSourceType)
                && (this.SensorPort == other.SensorPort)
                && string.Equals(this.Name, other.Name);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unset parts hash to zero through Nullable.GetHashCode, which agrees with Equals
                // treating two unset values as equal. All three properties are settable, so
                // changing one after adding the descriptor to a hash set or dictionary makes it
                // unfindable there.
                int hashCode = this.DataSourceType.GetHashCode();
                hashCode = (hashCode * 397) ^ this.SensorPort.GetHashCode();
                hashCode = (hashCode * 397) ^ (this.Name != null ? this.Name.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion
    }
}
