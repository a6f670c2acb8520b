/*
 * Value type that identifies a device by serial string and type Guid, with value equality over
 * both.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Devices
{
    [DataContract]
    public struct DeviceId
    {
        [DataMember(EmitDefaultValue = false)]
        public string SerialId { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid DeviceType { get; private set; }

        /// <summary> Equality comparer. </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is DeviceId))
                return false;

            return Equals((DeviceId)obj);
        }

        public DeviceId(string serialId, Guid deviceType)
            : this()
        {
            SerialId = serialId;
            DeviceType = deviceType;
        }

        /// <summary>
        /// Gives the same result as the other constructor; only the parameter order differs.
        /// </summary>
        public DeviceId(Guid deviceType, string serialId)
            : this()
        {
            SerialId = serialId;
            DeviceType = deviceType;
        }

        public bool Equals(DeviceId other)
        {
            // Static object.Equals compares the strings ordinally and treats two null serials as
            // equal.
            return Equals(other.SerialId, SerialId) && Equals(other.DeviceType, DeviceType);
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so the serial's hash is multiplied by 397 and then
            // XORed with the type's hash. A null serial contributes 0.
            return (SerialId != null ? SerialId.GetHashCode() : 0) * 397 ^ DeviceType.GetHashCode();
        }
    }
}
