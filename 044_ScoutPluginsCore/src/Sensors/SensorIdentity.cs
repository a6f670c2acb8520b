/*
 * Names one concrete sensor by type and a required number. Unlike the definition it has no format
 * and no serialization attributes. It compares and hashes by both fields, so it can serve as a
 * dictionary key.
 */
namespace Scout.Plugins.Core.Sensors
{
    using System;

    public struct SensorIdentity : IEquatable<SensorIdentity>
    {
        public SensorType SensorType { get; private set; }

        public ushort SensorNumber { get; private set; }

        public SensorIdentity(SensorType sensorType, ushort sensorNumber)
            : this()
        {
            SensorType = sensorType;
            SensorNumber = sensorNumber;
        }

        public bool Equals(SensorIdentity other)
        {
            return SensorType == other.SensorType && SensorNumber == other.SensorNumber;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is SensorIdentity && Equals((SensorIdentity) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // ushort hashes as its own value; e.g. type 1, number 3 gives 397 ^ 3 = 398,
                // wrapping unchecked for large type values.
                return ((int) SensorType*397) ^ SensorNumber.GetHashCode();
            }
        }

        public static bool operator ==(SensorIdentity left, SensorIdentity right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SensorIdentity left, SensorIdentity right)
        {
            return !left.Equals(right);
        }
    }
}
