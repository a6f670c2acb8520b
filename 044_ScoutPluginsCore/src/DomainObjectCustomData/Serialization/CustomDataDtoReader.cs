/*
 * Decodes custom-data DTOs from the binary stream, reading fields in the same order the writer
 * emits them. Every opaque payload goes through DeserializeCustomData. That method looks up a
 * serializer registered for the custom-data type in the shared controller and decodes the bytes
 * with it, or else keeps the bytes wrapped as RawCustomData. Collection reads take the type guid
 * once and pass it to each item, because those items carry no type of their own.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.DomainObjectCustomData.Serialization
{
	public class CustomDataDtoReader : ICustomReader<CustomDataDto>, ICustomReader<CustomDataCollectionDto>, ICustomReader<CustomDataRequest>, ICustomReader<CustomDataCollectionRequest>, ICustomReader<ObjectCustomDatasCollectionDto>, ICustomReader<ObjectCustomDatasCollectionDtoItem>, ICustomReader<DifferentCustomDataCollectionDto>
	{
		/// <summary>
		/// The single DTO is wrapped with a null marker, so a null written by the writer comes back
		/// as null.
		/// </summary>
		CustomDataDto ICustomReader<CustomDataDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadCustomDataDto);
		}

		/// <summary>
		/// This type has no null marker at its start, unlike the single DTO. The two guids come
		/// first, then a nullable item array whose items are decoded with the shared
		/// customDataType.
		/// </summary>
		CustomDataCollectionDto ICustomReader<CustomDataCollectionDto>.Read(DeserializationStream stream)
		{
			var customDataType = stream.ReadGuid();
			var domainObjectType = stream.ReadGuid();
			var collection = stream.ReadNullableArray(item => ReadCollectionDtoItem(stream, customDataType));

			return new CustomDataCollectionDto
			{
				CustomDataType = customDataType,
				DomainObjectType = domainObjectType,
				CustomDataCollection = collection
			};
		}

		CustomDataRequest ICustomReader<CustomDataRequest>.Read(DeserializationStream stream)
		{
			var customDataType = stream.ReadGuid();
			var domainObjectType = stream.ReadGuid();
			var domainObjectId = stream.ReadInt32();

			return new CustomDataRequest
			{
				CustomDataType = customDataType,
				DomainObjectType = domainObjectType,
				DomainObjectId = domainObjectId
			};
		}

		/// <summary>
		/// DomainObjectType is read before CustomDataType here, the reverse of CustomDataRequest.
		/// The writer uses the same order, so the two must change together.
		/// </summary>
		CustomDataCollectionRequest ICustomReader<CustomDataCollectionRequest>.Read(DeserializationStream stream)
		{
			var domainObjectType = stream.ReadGuid();
			var customDataType = stream.ReadGuid();
			var ids = stream.ReadArray(stream.ReadInt32);

			return new CustomDataCollectionRequest
			{
				DomainObjectType = domainObjectType,
				CustomDataType = customDataType,
				DomainObjectIds = ids
			};
		}

		ObjectCustomDatasCollectionDtoItem ICustomReader<ObjectCustomDatasCollectionDtoItem>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadObjectCustomDatasCollectionDtoItem);
		}

		ObjectCustomDatasCollectionDto ICustomReader<ObjectCustomDatasCollectionDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadObjectCustomDatasCollectionDto);
		}

		DifferentCustomDataCollectionDto ICustomReader<DifferentCustomDataCollectionDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadDifferentCustomDataCollectionDto);
		}

		public ICustomData DeserializeCustomData(Guid customDataType, byte[] data)
		{
			// A null or empty payload yields null. The writer sends an empty array for null data,
			// so a null Data round-trips back to null.
			if (data == null || data.Length == 0)
				return null;
			ICustomData customData;
			var customSerializationDefinition = CustomDataSerializationController.Instance.GetCustomDataSerializer(customDataType);
			if (customSerializationDefinition != null)
			{
				var customReader = customSerializationDefinition.GetReader();
				// A registered definition without a reader throws instead of falling back to raw
				// bytes.
				if (customReader == null)
					throw new SerializationException("Не удалось получить reader кастомных данных");
				customData = CustomSerializer.Instance.Deserialize(customReader, SerializedObject.FromByteArray(data));
			}
			else
			{
				// With no serializer registered for the type, the bytes are kept unchanged. The
				// writer can then send them back as they are.
				customData = new RawCustomData
				{
					Data = data
				};
			}

			return customData;
		}

		private CustomDataDto ReadCustomDataDto(DeserializationStream stream)
		{
			var customDataType = stream.ReadGuid();
			var domainObjectType = stream.ReadGuid();
			var domainObjectId = stream.ReadInt32();
			// The error code is an optional single byte cast to CustomDataErrorCode; an absent
			// value stays null.
			var errorCode = stream.ReadNullable(stream.ReadByte);
			var bytes = stream.ReadByteArray();
			var customData = DeserializeCustomData(customDataType, bytes);
			return new CustomDataDto
			{
				CustomDataType = customDataType,
				DomainObjectType = domainObjectType,
				DomainObjectId = domainObjectId,
				ErrorCode = (CustomDataErrorCode?)errorCode,
				Data = customData
			};
		}

		/// <summary>
		/// Items in a CustomDataCollectionDto hold no type guid, so the caller passes in the
		/// collection's type to decode the payload.
		/// </summary>
		private CustomDataCollectionDtoItem ReadCollectionDtoItem(DeserializationStream stream, Guid customDataType)
		{
			var domainObjectId = stream.ReadInt32();
			var errorCode = stream.ReadNullable(stream.ReadByte);
			var bytes = stream.ReadByteArray();
			var customData = DeserializeCustomData(customDataType, bytes);
			return new CustomDataCollectionDtoItem
			{
				DomainObjectId = domainObjectId,
				ErrorCode = (CustomDataErrorCode?)errorCode,
				Data = customData
			};
		}

		/// <summary>
		/// Each item here carries its own type guid ahead of its payload, so items in one
		/// collection can differ in type.
		/// </summary>
		private ObjectCustomDatasCollectionDtoItem ReadObjectCustomDatasCollectionDtoItem(DeserializationStream stream)
		{
			var customDataType = stream.ReadGuid();
			var bytes = stream.ReadByteArray();
			var customData = DeserializeCustomData(customDataType, bytes);
			return new ObjectCustomDatasCollectionDtoItem
			{
				CustomData = customData,
				CustomDataType =
					customDataType
			};
		}

		/// <summary>
		/// Object initializers evaluate in written order, so the wire order is the item array, then
		/// the object id, then the object type guid. This matches
		/// WriteObjectCustomDatasCollectionDto.
		/// </summary>
		private ObjectCustomDatasCollectionDto ReadObjectCustomDatasCollectionDto(DeserializationStream stream)
		{
			return new ObjectCustomDatasCollectionDto
			{
				CustomDatas = stream.ReadNullableArray(ReadObjectCustomDatasCollectionDtoItem),
				DomainObjectId = stream.ReadInt32(),
				ObjectTypeId = stream.ReadGuid()
			};
		}

		private DifferentCustomDataCollectionDto ReadDifferentCustomDataCollectionDto(DeserializationStream stream)
		{
			return new DifferentCustomDataCollectionDto
			{
				CustomDatas = stream.ReadNullableArray(ReadCustomDataDto)
			};
		}
	}
}
