/*
 * Serializes access-profile requests and responses as the mirror of AccessProfileReader. Each
 * explicit ICustomWriter<T>.Write passes the object and a private method to WriteNullableClass.
 * The private method then writes the fields one by one in a fixed order. Lists of profiles, map
 * entries and account pairs go through WriteNullableCollection, with the per-item method called
 * directly. Any change to a field's order, width or nullable wrapping here must also be made in
 * the reader, or every later field in the stream is misread.
 */
namespace Scout.Plugins.Core.AccessProfiles.Serialization
{
	public sealed class AccessProfileWriter : Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileMapRequest>, Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileCreateRequest>, Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileDto>, Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileDtoCollection>, Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileUpdateRequest>, Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileMapDtoCollection>, Scout.Infrastructure.Serialization.ICustomWriter<AccountProfilePairResponse>
	{
		void Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileMapRequest>.Write(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileMapRequest data)
		{
			stream.WriteNullableClass(data, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileMapRequest>(this.WriteAccessProfileAssignRequest));
		}

		/// <summary>
		/// The assign list must come before the unassign list. Both are plain int arrays, so the
		/// reader tells them apart only by their position.
		/// </summary>
		private void WriteAccessProfileAssignRequest(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileMapRequest request)
		{
			stream.Write(request.ProfileId);
			stream.WriteArray(request.ToAssignObjectIds, new System.Action<int>(stream.Write));
			stream.WriteArray(request.ToUnassignObjectIds, new System.Action<int>(stream.Write));
		}

		void Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileCreateRequest>.Write(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileCreateRequest data)
		{
			stream.WriteNullableClass(data, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileCreateRequest>(this.WriteAccessProfileCreateRequest));
		}

		private void WriteAccessProfileCreateRequest(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileCreateRequest request)
		{
			stream.Write(request.Name);
			stream.Write(request.Description);
			// Written as one byte. The enum's underlying type is byte, so the cast loses nothing
			// and the reader's ReadByte and cast restore the value.
			stream.Write((byte)request.ProfileType);
			stream.Write(request.AvailableForParentAdmin);
			stream.Write(request.JsonData);
			// The owner company is the only optional field of a create request. It is paired with
			// ReadNullable on the reader side.
			stream.WriteNullable(request.OwnerCompanyId, new System.Action<int>(stream.Write));
		}

		void Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileDto>.Write(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileDto data)
		{
			stream.WriteNullableClass(data, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileDto>(this.WriteAccessProfileDto));
		}

		/// <summary>
		/// The order here is not the create request's order: the id comes first, and the type byte
		/// comes before the flag and the description. ReadAccessProfileDto follows this same
		/// sequence.
		/// </summary>
		private void WriteAccessProfileDto(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileDto dto)
		{
			stream.Write(dto.ProfileId);
			stream.Write(dto.Name);
			stream.Write((byte)dto.ProfileType);
			stream.Write(dto.AvailableForParentAdmin);
			stream.Write(dto.Description);
			stream.Write(dto.JsonData);
			// Creator id and creation time are written as plain values, while the three fields
			// below are nullable and each carries its own wrapper.
			stream.Write(dto.CreateAccountId);
			stream.Write(dto.CreateTime);
			stream.WriteNullable(dto.UpdateAccountId, new System.Action<int>(stream.Write));
			stream.WriteNullable(dto.UpdateTime, new System.Action<System.DateTime>(stream.Write));
			stream.WriteNullable(dto.OwnerCompanyId, new System.Action<int>(stream.Write));
		}

		void Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileDtoCollection>.Write(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileDtoCollection data)
		{
			stream.WriteNullableClass(data, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileDtoCollection>(this.WriteAccessProfileDtoCollection));
		}

		/// <summary>
		/// IsSuccess goes first and the list second. Items are written by WriteAccessProfileDto
		/// directly, so they carry no nullable-class wrapper, which matches the reader's item
		/// method.
		/// </summary>
		private void WriteAccessProfileDtoCollection(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileDtoCollection collection)
		{
			stream.Write(collection.IsSuccess);
			stream.WriteNullableCollection(collection.Profiles, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileDto>(this.WriteAccessProfileDto));
		}

		void Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileUpdateRequest>.Write(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileUpdateRequest data)
		{
			stream.WriteNullableClass(data, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileUpdateRequest>(this.WriteAccessProfileUpdateRequest));
		}

		/// <summary>
		/// Writes the five fields in the order that ReadAccessProfileUpdateRequest reads them back.
		/// </summary>
		private void WriteAccessProfileUpdateRequest(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileUpdateRequest request)
		{
			stream.Write(request.ProfileId);
			stream.Write(request.Name);
			stream.Write(request.AvailableForParentAdmin);
			stream.Write(request.Description);
			stream.Write(request.JsonData);
		}

		void Scout.Infrastructure.Serialization.ICustomWriter<AccessProfileMapDtoCollection>.Write(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileMapDtoCollection data)
		{
			stream.WriteNullableClass(data, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileMapDtoCollection>(this.WriteAccessProfileMapDtoCollection));
		}

		/// <summary>
		/// Same shape as the profile collection: the flag, then the list of map entries written
		/// directly.
		/// </summary>
		private void WriteAccessProfileMapDtoCollection(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileMapDtoCollection data)
		{
			stream.Write(data.IsSuccess);
			stream.WriteNullableCollection(data.ProfileMaps, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccessProfileMapDto>(this.WriteAccessProfileMapDto));
		}

		/// <summary>
		/// The id, then the object ids as an int array. For id 4 with objects 7 and 9, that is the
		/// int 4 followed by a two-element array.
		/// </summary>
		private void WriteAccessProfileMapDto(Scout.Infrastructure.Serialization.SerializationStream stream, AccessProfileMapDto data)
		{
			stream.Write(data.AccessProfileId);
			stream.WriteArray(data.ObjectIds, new System.Action<int>(stream.Write));
		}

		void Scout.Infrastructure.Serialization.ICustomWriter<AccountProfilePairResponse>.Write(Scout.Infrastructure.Serialization.SerializationStream stream, AccountProfilePairResponse data)
		{
			stream.WriteNullableClass(data, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccountProfilePairResponse>(this.WriteAccountProfilePairResponse));
		}

		/// <summary>
		/// The flag, then the account and profile pairs through WriteNullableCollection.
		/// </summary>
		private void WriteAccountProfilePairResponse(Scout.Infrastructure.Serialization.SerializationStream stream, AccountProfilePairResponse data)
		{
			stream.Write(data.IsSuccess);
			stream.WriteNullableCollection(data.Pairs, new System.Action<Scout.Infrastructure.Serialization.SerializationStream, AccountProfilePair>(this.WriteAccountProfilePair));
		}

		/// <summary>
		/// The account id is always written. The profile id goes through WriteNullable, so a pair
		/// without a profile still keeps its account.
		/// </summary>
		private void WriteAccountProfilePair(Scout.Infrastructure.Serialization.SerializationStream stream, AccountProfilePair data)
		{
			stream.Write(data.AccountId);
			stream.WriteNullable(data.ProfileId, new System.Action<int>(stream.Write));
		}
	}
}
