/*
 * Names a sensor by type, optional number and value format, and compares by all three fields.
 * Members left at their default value are not written out by the data contract serializer.
 */
namespace Scout.Plugins.Core.Sensors
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [KnownType(typeof(SensorType))]
    public struct SensorDefinition : IEquatable<SensorDefinition>
    {
        /// <summary>
        /// A null sensorNumber means no specific number. The this() call clears every field first,
        /// as a struct constructor must.
        /// </summary>
        public SensorDefinition(SensorType sensorType, ushort? sensorNumber = null, SensorValueFormat format = SensorValueFormat.Value)
            : this()
        {
            SensorType = sensorType;
            SensorNumber = sensorNumber;
            Format = format;
        }

        [DataMember(EmitDefaultValue = false)]
        public SensorType SensorType { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public ushort? SensorNumber { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public SensorValueFormat Format { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is SensorDefinition && Equals((SensorDefinition)obj);
        }

        public bool Equals(SensorDefinition other)
        {
            // A null SensorNumber matches only another null, never a numbered definition.
            return SensorType == other.SensorType
                && SensorNumber == other.SensorNumber
                && Format == other.Format;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = (int)SensorType;
                // A null number hashes as 0; e.g. type 2, number 5: 794 ^ 5 = 799, then 799*397 ^
                // format.
                result = (result*397) ^ SensorNumber.GetHashCode();
                result = (result*397) ^ ((int)Format);
                return result;
            }
        }

        public static bool operator ==(SensorDefinition left, SensorDefinition right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SensorDefinition left, SensorDefinition right)
        {
            return !left.Equals(right);
        }
    }
}
