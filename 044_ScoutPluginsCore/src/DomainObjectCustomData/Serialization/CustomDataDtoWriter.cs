/*
 * Encodes custom-data DTOs into the binary stream in the field orders the reader expects.
 * SerializeCustomData turns each payload into bytes. A serializer registered for the type in the
 * shared controller produces them, RawCustomData passes its stored bytes through, and any other
 * object with no registered serializer is rejected with a SerializationException.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.DomainObjectCustomData.Serialization
{
	public class CustomDataDtoWriter : ICustomWriter<CustomDataDto>, ICustomWriter<CustomDataCollectionDto>, ICustomWriter<CustomDataRequest>, ICustomWriter<CustomDataCollectionRequest>, ICustomWriter<ObjectCustomDatasCollectionDto>, ICustomWriter<ObjectCustomDatasCollectionDtoItem>, ICustomWriter<DifferentCustomDataCollectionDto>
	{
		/// <summary>
		/// These overloads implement the writer interfaces implicitly. The single DTO, the object
		/// collection, its item and the different-type collection get a null marker, which the
		/// reader checks for.
		/// </summary>
		public void Write(SerializationStream stream, CustomDataDto data)
		{
			stream.WriteNullableClass(data, WriteCustomDataDto);
		}

		/// <summary>
		/// The data must be non-null, since its fields are read directly. A null item array is
		/// written as an empty one, and each item's payload is encoded with the collection's type.
		/// </summary>
		public void Write(SerializationStream stream, CustomDataCollectionDto data)
		{
			stream.Write(data.CustomDataType);
			stream.Write(data.DomainObjectType);
			stream.WriteNullableArray(data.CustomDataCollection ?? new CustomDataCollectionDtoItem[0],
				item => WriteCollectionDtoItem(stream, data.CustomDataType, item));
		}

		public void Write(SerializationStream stream, CustomDataRequest data)
		{
			// Field order is custom-data type, object type, then id, matching the reader;
			// CustomDataCollectionRequest below swaps the two guids.
			stream.Write(data.CustomDataType);
			stream.Write(data.DomainObjectType);
			stream.Write(data.DomainObjectId);
		}

		public void Write(SerializationStream stream, CustomDataCollectionRequest data)
		{
			stream.Write(data.DomainObjectType);
			stream.Write(data.CustomDataType);
			stream.WriteArray(data.DomainObjectIds, stream.Write);
		}

		public void Write(SerializationStream stream, ObjectCustomDatasCollectionDto data)
		{
			stream.WriteNullableClass(data, WriteObjectCustomDatasCollectionDto);
		}

		public void Write(SerializationStream stream, ObjectCustomDatasCollectionDtoItem data)
		{
			stream.WriteNullableClass(data, WriteObjectCustomDatasCollectionDtoItem);
		}

		public void Write(SerializationStream stream, DifferentCustomDataCollectionDto data)
		{
			stream.WriteNullableClass(data, WriteDifferentCustomDataCollectionDto);
		}

		public byte[] SerializeCustomData(Guid customType, ICustomData customData)
		{
			// Null payload becomes an empty array, which DeserializeCustomData turns back into
			// null.
			if (customData == null)
				return new byte[0];
			byte[] bytes;
			var customSerializationDefinition = CustomDataSerializationController.Instance.GetCustomDataSerializer(customType);
			if (customSerializationDefinition != null)
			{
				var customWriter = customSerializationDefinition.GetWriter();
				// A registered definition without a writer throws rather than trying the raw path.
				if (customWriter == null)
					throw new SerializationException("Не удалось получить writer кстомных данных");
				var stream = CustomSerializer.Instance.Serialize(customWriter, customData);
				bytes = stream.ToByteArray();
			}
			else
			{
				// Without a serializer, only RawCustomData can be sent. A typed object whose type
				// has no registered serializer fails here.
				var rawCustomData = customData as RawCustomData;
				if (rawCustomData == null)
					throw new SerializationException("Не известный тип кастомных данных");
				bytes = rawCustomData.Data;
			}
			return bytes;
		}

		private void WriteObjectCustomDatasCollectionDtoItem(SerializationStream stream, ObjectCustomDatasCollectionDtoItem data)
		{
			// The payload is encoded before any field is written, so if it throws, none of this
			// item reaches the stream.
			var bytes = SerializeCustomData(data.CustomDataType, data.CustomData);
			stream.Write(data.CustomDataType);
			stream.Write(bytes);
		}

		private void WriteObjectCustomDatasCollectionDto(SerializationStream stream, ObjectCustomDatasCollectionDto data)
		{
			// The order is item array, object id, then object type guid, matching the reader's
			// initializer order.
			stream.WriteNullableArray(data.CustomDatas, WriteObjectCustomDatasCollectionDtoItem);
			stream.Write(data.DomainObjectId);
			stream.Write(data.ObjectTypeId);
		}

		private void WriteCustomDataDto(SerializationStream stream, CustomDataDto data)
		{
			stream.Write(data.CustomDataType);
			stream.Write(data.DomainObjectType);
			stream.Write(data.DomainObjectId);
			// ErrorCode goes out as an optional byte, so its values must fit in a byte to survive
			// the cast.
			stream.WriteNullable(data.ErrorCode, code => stream.Write((byte)code));
			var bytes = SerializeCustomData(data.CustomDataType, data.Data);
			stream.WriteArray(bytes, stream.Write);
		}

		private void WriteCollectionDtoItem(SerializationStream stream, Guid customType, CustomDataCollectionDtoItem data)
		{
			stream.Write(data.DomainObjectId);
			stream.WriteNullable(data.ErrorCode, code => stream.Write((byte)code));
			// No type guid is written per item; the reader supplies the collection's type when
			// decoding it.
			stream.Write(SerializeCustomData(customType, data.Data));
		}

		private void WriteDifferentCustomDataCollectionDto(SerializationStream stream, DifferentCustomDataCollectionDto data)
		{
			stream.WriteNullableArray(data.CustomDatas, WriteCustomDataDto);
		}
	}
}
