/*
 * Rebuilds access-profile requests and responses from a DeserializationStream, with one explicit
 * ICustomReader<T>.Read for each type. Each public Read passes a private method to
 * ReadNullableClass, which is the counterpart of the writer's WriteNullableClass. The private
 * method reads fields in a fixed order and hands them to the type's constructor. Items inside
 * collections are read by the private item methods directly, without the nullable-class wrapper.
 * Field order, value widths and wrapping must match AccessProfileWriter exactly, because a single
 * misplaced field shifts every later read.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.AccessProfiles.Serialization
{
	public sealed class AccessProfileReader : Scout.Infrastructure.Serialization.ICustomReader<AccessProfileMapRequest>, Scout.Infrastructure.Serialization.ICustomReader<AccessProfileCreateRequest>, Scout.Infrastructure.Serialization.ICustomReader<AccessProfileDto>, Scout.Infrastructure.Serialization.ICustomReader<AccessProfileDtoCollection>, Scout.Infrastructure.Serialization.ICustomReader<AccessProfileUpdateRequest>, Scout.Infrastructure.Serialization.ICustomReader<AccessProfileMapDtoCollection>, Scout.Infrastructure.Serialization.ICustomReader<AccountProfilePairResponse>
	{
		AccessProfileMapRequest Scout.Infrastructure.Serialization.ICustomReader<AccessProfileMapRequest>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			return stream.ReadNullableClass(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileMapRequest>(this.ReadAccessProfileAssignRequest));
		}

		/// <summary>
		/// Reads the profile id, then the ids to assign, then the ids to unassign. The two int
		/// arrays are told apart only by position, so swapping them here or in the writer would
		/// invert the request.
		/// </summary>
		private AccessProfileMapRequest ReadAccessProfileAssignRequest(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			int profileId = stream.ReadInt32();
			int[] toAssignObjectIds = stream.ReadArray(new System.Func<int>(stream.ReadInt32));
			int[] toUnassignObjectIds = stream.ReadArray(new System.Func<int>(stream.ReadInt32));
			return new AccessProfileMapRequest(profileId, toAssignObjectIds, toUnassignObjectIds);
		}

		AccessProfileCreateRequest Scout.Infrastructure.Serialization.ICustomReader<AccessProfileCreateRequest>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			return stream.ReadNullableClass(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileCreateRequest>(this.ReadAccessProfileCreateRequest));
		}

		/// <summary>
		/// The wire order is name, description, type byte, flag, JSON, optional owner company,
		/// which is not the constructor's argument order. The locals let the constructor call
		/// reorder them without changing the wire format.
		/// </summary>
		private AccessProfileCreateRequest ReadAccessProfileCreateRequest(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			string name = stream.ReadString();
			string description = stream.ReadString();
			// The cast does not check the range: byte 3 gives Company, while a byte such as 9
			// gives an AccessProfileTypeDto value with no named member.
			AccessProfileTypeDto profileType = (AccessProfileTypeDto)stream.ReadByte();
			bool availableForParentAdmin = stream.ReadBoolean();
			string jsonData = stream.ReadString();
			int? ownerCompanyId = stream.ReadNullable(new System.Func<int>(stream.ReadInt32));
			return new AccessProfileCreateRequest(name, profileType, availableForParentAdmin, description, jsonData, ownerCompanyId);
		}

		AccessProfileDto Scout.Infrastructure.Serialization.ICustomReader<AccessProfileDto>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			return stream.ReadNullableClass(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileDto>(this.ReadAccessProfileDto));
		}

		/// <summary>
		/// Reads eleven fields in the order WriteAccessProfileDto writes them. Creator id and time
		/// are always present, while update account, update time and owner company each go through
		/// ReadNullable and can be null independently.
		/// </summary>
		private AccessProfileDto ReadAccessProfileDto(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			int profileId = stream.ReadInt32();
			string profileName = stream.ReadString();
			AccessProfileTypeDto profileType = (AccessProfileTypeDto)stream.ReadByte();
			bool availableForParentAdmin = stream.ReadBoolean();
			string profileDescription = stream.ReadString();
			string jsonData = stream.ReadString();
			int createAccountId = stream.ReadInt32();
			System.DateTime createTime = stream.ReadDateTime();
			int? updateAccountId = stream.ReadNullable(new System.Func<int>(stream.ReadInt32));
			System.DateTime? updateTime = stream.ReadNullable(new System.Func<System.DateTime>(stream.ReadDateTime));
			int? ownerCompanyId = stream.ReadNullable(new System.Func<int>(stream.ReadInt32));
			string name = profileName;
			string description = profileDescription;
			string profileJsonData = jsonData;
			return new AccessProfileDto(profileId, name, availableForParentAdmin, description, profileType, profileJsonData, createAccountId, createTime, updateAccountId, updateTime, ownerCompanyId);
		}

		AccessProfileDtoCollection Scout.Infrastructure.Serialization.ICustomReader<AccessProfileDtoCollection>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			return stream.ReadNullableClass(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileDtoCollection>(this.ReadAccessProfileDtoCollection));
		}

		/// <summary>
		/// The success flag comes first and the list follows through ReadNullableCollection. Each
		/// item is read with ReadAccessProfileDto directly, so items carry no nullable-class
		/// wrapper, just as the writer writes them.
		/// </summary>
		private AccessProfileDtoCollection ReadAccessProfileDtoCollection(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			bool isSuccess = stream.ReadBoolean();
			IReadOnlyList<AccessProfileDto> profiles = stream.ReadNullableCollection(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileDto>(this.ReadAccessProfileDto));
			return new AccessProfileDtoCollection(isSuccess, profiles);
		}

		AccessProfileUpdateRequest Scout.Infrastructure.Serialization.ICustomReader<AccessProfileUpdateRequest>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			return stream.ReadNullableClass(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileUpdateRequest>(this.ReadAccessProfileUpdateRequest));
		}

		/// <summary>
		/// Only the id and the editable fields are read, in the same order that the constructor
		/// takes them.
		/// </summary>
		private AccessProfileUpdateRequest ReadAccessProfileUpdateRequest(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			int profileId = stream.ReadInt32();
			string name = stream.ReadString();
			bool availableForParentAdmin = stream.ReadBoolean();
			string description = stream.ReadString();
			string jsonData = stream.ReadString();
			return new AccessProfileUpdateRequest(profileId, name, availableForParentAdmin, description, jsonData);
		}

		AccessProfileMapDtoCollection Scout.Infrastructure.Serialization.ICustomReader<AccessProfileMapDtoCollection>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			return stream.ReadNullableClass(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileMapDtoCollection>(this.ReadAccessProfileMapDtoCollection));
		}

		/// <summary>
		/// Same layout as the profile collection: the success flag, then the list, with each map
		/// entry read directly without the per-item nullable wrapper.
		/// </summary>
		private AccessProfileMapDtoCollection ReadAccessProfileMapDtoCollection(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			bool isSuccess = stream.ReadBoolean();
			IReadOnlyList<AccessProfileMapDto> profileMaps = stream.ReadNullableCollection(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccessProfileMapDto>(this.ReadAccessProfileMapDto));
			return new AccessProfileMapDtoCollection(isSuccess, profileMaps);
		}

		/// <summary>
		/// This class has no ICustomReader for a single map entry, so one is read only from inside
		/// the collection. An entry with id 4 and objects 7 and 9 reads as the int 4 followed by a
		/// two-element int array.
		/// </summary>
		private AccessProfileMapDto ReadAccessProfileMapDto(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			int accessProfileId = stream.ReadInt32();
			int[] objectIds = stream.ReadArray(new System.Func<int>(stream.ReadInt32));
			return new AccessProfileMapDto(accessProfileId, objectIds);
		}

		AccountProfilePairResponse Scout.Infrastructure.Serialization.ICustomReader<AccountProfilePairResponse>.Read(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			return stream.ReadNullableClass(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccountProfilePairResponse>(this.ReadAccountProfilePairResponse));
		}

		/// <summary>
		/// The flag and then the pairs list, read the same way as the other two response
		/// collections.
		/// </summary>
		private AccountProfilePairResponse ReadAccountProfilePairResponse(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			bool isSuccess = stream.ReadBoolean();
			IReadOnlyList<AccountProfilePair> pairs = stream.ReadNullableCollection(new System.Func<Scout.Infrastructure.Serialization.DeserializationStream, AccountProfilePair>(this.ReadAccountProfilePair));
			return new AccountProfilePairResponse(isSuccess, pairs);
		}

		/// <summary>
		/// The profile id goes through ReadNullable, so account 12 with no profile comes back as
		/// AccountId 12 with a null ProfileId.
		/// </summary>
		private AccountProfilePair ReadAccountProfilePair(Scout.Infrastructure.Serialization.DeserializationStream stream)
		{
			int accountId = stream.ReadInt32();
			int? profileId = stream.ReadNullable(new System.Func<int>(stream.ReadInt32));
			return new AccountProfilePair(accountId, profileId);
		}
	}
}
