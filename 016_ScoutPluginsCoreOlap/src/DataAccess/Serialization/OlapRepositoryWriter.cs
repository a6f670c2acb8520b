/*
 * Encodes requests and responses in the layout OlapRepositoryReader expects: a version byte
 * followed by fields in a fixed order. Each dimension container is written as an id, a slice count
 * and hour/data pairs.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Olap.DataAccess.Serialization
{
	internal class OlapRepositoryWriter : ICustomWriter<OlapSliceRequest>, ICustomWriter<OlapSliceResponse>
	{
		/// <summary>
		/// The reader rejects any version byte other than 1.
		/// </summary>
		private const byte Version = 1;

		public void Write(SerializationStream stream, OlapSliceRequest data)
		{
			stream.WriteNullableClass(data, WriteOlapSliceRequest);
		}

		private static void WriteOlapSliceRequest(SerializationStream stream, OlapSliceRequest data)
		{
			stream.Write(Version);
			stream.Write(data.TargetType);
			stream.Write(data.TargetId);
			stream.WriteCollection(data.DimensionIds ?? new Guid[0], stream.Write);
			stream.Write(data.Period.Begin.Hour);
			stream.Write(data.Period.End.Hour);
		}

		public void Write(SerializationStream stream, OlapSliceResponse data)
		{
			stream.WriteNullableClass(data, WriteOlapBinarySliceResponse);
		}

		private static void WriteOlapBinarySliceResponse(SerializationStream stream, OlapSliceResponse data)
		{
			stream.Write(Version);
			stream.WriteNullable(data.ErrorCode, WriteErrorCode);
			stream.Write(data.ErrorText);
			// A null Dimensions list is written as an empty collection rather than as null.
			stream.WriteNullableCollection(data.Dimensions ?? new BinaryDimensionContainer[0], WriteBinaryDimensionContainer);
		}

		private static void WriteErrorCode(SerializationStream stream, OlapErrorCode errorCode)
		{
			stream.Write((byte) errorCode);
		}

		private static void WriteBinaryDimensionContainer(SerializationStream stream, BinaryDimensionContainer data)
		{
			stream.Write(data.DimensionId);
			var slices =  data.Slices ?? new BinarySliceContainer[0];
			stream.Write(slices.Count);
			foreach (var slice in slices)
			{
				// Null slices still count toward the written total. Each is sent as hour 0 with no
				// data, which the reader skips.
				if (slice == null)
				{
					stream.Write(0);
					stream.Write(new byte[0]);
				}
				else
				{
					stream.Write(slice.SliceTimestamp.Hour);
					stream.Write(slice.Data);
				}
			}
		}
	}
}
