using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using System;

namespace Scout.Plugins.Core.Olap.DataAccess
{
	/// <summary>
	/// Pairs one slice's timestamp with its encoded bytes.
	/// </summary>
	public class BinarySliceContainer
	{
		/// <summary>
		/// Slice timestamp
		/// </summary>
		public SliceTimestamp SliceTimestamp { get; private set; }

		/// <summary>
		/// Binary data
		/// </summary>
		public byte[] Data { get; private set; }

		public BinarySliceContainer(SliceTimestamp timestamp, byte[] binarySlice)
		{
			SliceTimestamp = timestamp;
			Data = binarySlice;
		}
	}

	#region Core
	public static class CoreOlapTargetTypes
	{
		public static readonly Guid Unit = new Guid("7C06AAB5-19A1-45D5-9093-3C173ADAF88D");

		/// <summary>
		/// Puts the int into the first four bytes; GetIntByGuid reads them back, so
		/// GetIntByGuid(GetGuidByInt(x)) == x.
		/// </summary>
		public static Guid GetGuidByInt(int unitId)
		{
			return new Guid(unitId, 0, 0, new byte[8] { 0, 0, 0, 0, 0, 0, 0, 0 });
		}

		public static int GetIntByGuid(Guid unitId)
		{
			var bytes = unitId.ToByteArray();
			// Guid.ToByteArray stores the first field little-endian, hence bytes[0] is the lowest
			// byte.
			return (bytes[3] << 24) + (bytes[2] << 16) + (bytes[1] << 8) + bytes[0];
		}
	}
	#endregion
}
