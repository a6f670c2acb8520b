/*
 * Decodes the binary layout that OlapRepositoryWriter produces back into requests and responses.
 * Each explicit interface method leaves null handling to the stream. It then requires a version
 * byte of 1 and reads the fields in exactly the writer's order, so a field-order change on one
 * side needs the same change on the other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.DataAccess.Serialization
{
	internal class OlapRepositoryReader : ICustomReader<OlapSliceRequest>, ICustomReader<OlapSliceResponse>
	{
		OlapSliceRequest ICustomReader<OlapSliceRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadOlapSliceRequest);
		}

		OlapSliceResponse ICustomReader<OlapSliceResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadOlapSliceResponse);
		}

		#region Read olap slice request
		private static OlapSliceRequest ReadOlapSliceRequest(DeserializationStream stream)
		{
			if (stream.ReadByte() != 1)
				throw new SerializationException();

			Guid targetType = stream.ReadGuid();
			int targetId = stream.ReadInt32();
			// Dimension ids come before the period here, following the writer and not the
			// constructor's parameter order.
			var dimensions = stream.ReadArray(stream.ReadGuid);

			int periodBegin = stream.ReadInt32();
			int periodEnd = stream.ReadInt32();
			var period = new SliceTimestampRange(new SliceTimestamp(periodBegin), new SliceTimestamp(periodEnd));

			return new OlapSliceRequest(targetType, targetId, period, dimensions);
		}
		#endregion

		#region Read olap slice response
		private static OlapSliceResponse ReadOlapSliceResponse(DeserializationStream stream)
		{
			if (stream.ReadByte() != 1)
				throw new SerializationException();

			var errorCode = stream.ReadNullable(ReadErrorCode);
			string errorText = stream.ReadString();
			var dimensionContainers = stream.ReadNullableCollection(ReadBinaryDimensionContainer);

			return new OlapSliceResponse(errorCode, errorText, dimensionContainers);
		}

		private static OlapErrorCode ReadErrorCode(DeserializationStream stream)
		{
			return (OlapErrorCode) stream.ReadByte();
		}

		private static BinaryDimensionContainer ReadBinaryDimensionContainer(DeserializationStream stream)
		{
			var dimensionId = stream.ReadGuid();
			// The capacity comes straight from the stream, so a negative count makes the List
			// constructor throw ArgumentOutOfRangeException.
			var slicesCount = stream.ReadInt32();
			var slices = new List<BinarySliceContainer>(slicesCount);
			for (int i = 0; i < slicesCount; i++)
			{
				var hour = stream.ReadInt32();
				var binary = stream.ReadByteArray();
				// Entries with hour 0 are read and then dropped. The writer emits hour 0 with an
				// empty array for each null slice, so those vanish and the list can end up shorter
				// than the count.
				if (hour != default(int))
				{
					var timestamp = new SliceTimestamp(hour);
					slices.Add(new BinarySliceContainer(timestamp, binary));
				}
			}

			return new BinaryDimensionContainer(dimensionId, slices);
		}
		#endregion
	}
}
