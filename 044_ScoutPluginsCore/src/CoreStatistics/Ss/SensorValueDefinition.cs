/*
 * Identifies one sensor value channel by sensor type, sensor number, value format and CLR value
 * type, with value equality so it can serve as a dictionary key. Equality compares all four fields
 * and GetHashCode mixes the same four, so equal definitions always hash alike. The DataContract
 * attributes cover data-contract serialization. The binary stream layout is written field by field
 * in SensorsStatisticsWriter.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
	[DataContract]
	[KnownType(typeof(SensorType))]
	public struct SensorValueDefinition : System.IEquatable<SensorValueDefinition>
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="sensorType">Typ sensora</param>
		/// <param name="sensorNumber">Numer sensora</param>
		/// <param name="format">Format wartości sensora</param>
		public SensorValueDefinition(SensorType sensorType, ushort sensorNumber, SensorValueFormat format, ClrType valueType) : this()
		{
			SensorType = sensorType;
			SensorNumber = sensorNumber;
			Format = format;
			ValueType = valueType;
		}

		/// <summary>
		/// Typ sensora
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public SensorType SensorType { get; private set; }

		/// <summary>
		/// Numer sensora
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public ushort SensorNumber { get; private set; }

		/// <summary>
		/// Format wartości sensora
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public SensorValueFormat Format { get; private set; }

        /// <summary>
        /// Typ wartości
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ClrType ValueType { get; private set; }

		/// <summary>
		/// Returns false for null and for any object that is not a SensorValueDefinition; otherwise
		/// it unboxes the object and compares fields.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is SensorValueDefinition)) return false;
			return Equals((SensorValueDefinition)obj);
		}

		public bool Equals(SensorValueDefinition other)
		{
			return SensorType == other.SensorType && SensorNumber == other.SensorNumber && Format == other.Format && ValueType == other.ValueType;
		}

		public override int GetHashCode()
		{
			// unchecked lets the multiplications wrap instead of throwing on overflow. For
			// example, type 1, number 2, format 0 and value type 0 give 1, then 397 ^ 2 = 399,
			// then 158403, then 62885991.
			unchecked
			{
				var hashCode = (int)SensorType;
				hashCode = (hashCode * 397) ^ SensorNumber.GetHashCode();
				hashCode = (hashCode * 397) ^ (int)Format;
				hashCode = (hashCode * 397) ^ (int)ValueType;
				return hashCode;
			}
		}

		/// <summary>
		/// Both operators delegate to Equals, so == and != agree with dictionary lookups.
		/// </summary>
		public static bool operator ==(SensorValueDefinition left, SensorValueDefinition right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(SensorValueDefinition left, SensorValueDefinition right)
		{
			return !left.Equals(right);
		}
	}
}
