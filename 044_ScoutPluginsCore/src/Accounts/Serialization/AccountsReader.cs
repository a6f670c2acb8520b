/*
 * Converts a binary stream back into account objects: the account record, account previews,
 * online-status wrappers, user counts, extra data with a string property map, and save requests.
 * Each explicit ICustomReader implementation hands a private field reader to the stream's nullable
 * or versioned helpers, and those field readers call each other for nested objects. Fields are
 * read one after another with nothing marking where one ends, so each method has to consume
 * exactly the fields, in exactly the order, that AccountsWriter produced. Additional info and
 * SaveAccountRequest carry a version byte, which picks between an older and a newer layout.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Accounts.Serialization
{
	/// <summary>
	/// Account-related data readers, designed for usage via Reflection (Do not delete)
	/// </summary>
	[UsedImplicitly]
	public class AccountsReader :
		ICustomReader<AccountDto>,
		ICustomReader<AccountDtoCollection>,
		ICustomReader<AccountPreviewCollectionDto>,
		ICustomReader<OnlineAccountDto>,
		ICustomReader<OnlineAccountDtoCollection>,
		ICustomReader<OnlineAccountDtoV2>,
		ICustomReader<OnlineAccountDtoCollectionV2>,
		ICustomReader<UsersCountingInfo>,
		ICustomReader<AccountAdditionalInfoDto>,
		ICustomReader<SaveAccountRequest>,
		ICustomReader<SaveAccountRequestV3>,
		ICustomReader<AccountExtraDataDto>
	{
		/// <summary>
		/// Every interface entry point just passes the matching private field reader to
		/// ReadNullableClass, so the null handling for the top-level object lives in the stream
		/// helper, not here.
		/// </summary>
		AccountDto ICustomReader<AccountDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadAccountDto);
		}

		AccountDtoCollection ICustomReader<AccountDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadAccountDtoCollection);
		}

		OnlineAccountDto ICustomReader<OnlineAccountDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadOnlineAccountDto);
		}

		OnlineAccountDtoCollection ICustomReader<OnlineAccountDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadOnlineAccountDtoCollection);
		}

		OnlineAccountDtoV2 ICustomReader<OnlineAccountDtoV2>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadOnlineAccountDtoV2);
		}

		OnlineAccountDtoCollectionV2 ICustomReader<OnlineAccountDtoCollectionV2>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadOnlineAccountDtoCollectionV2);
		}

		AccountPreviewCollectionDto ICustomReader<AccountPreviewCollectionDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadAccountPreviewCollectionDto);
		}

		UsersCountingInfo ICustomReader<UsersCountingInfo>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUsersCountingInfo);
		}

		/// <summary>
		/// These nine reads follow the same sequence as WriteAccountDto; inserting or moving a
		/// field on one side only shifts every later read.
		/// </summary>
		private static AccountDto ReadAccountDto(DeserializationStream stream)
		{
			return new AccountDto
			{
				AccountId = stream.ReadInt32(),
				CompanyId = stream.ReadInt32(),
				CreationDate = stream.ReadDateTime(),
				Description = stream.ReadString(),
				IsEnabled = stream.ReadBoolean(),
				Login = stream.ReadString(),
				Name = stream.ReadString(),
				Password = stream.ReadString(),
				UserType = stream.ReadInt32()
			};
		}

		private static AccountPreviewDto ReadAccountPreviewDto(DeserializationStream stream)
		{
			// The stream order is id, login, name, type, while the constructor takes name before
			// login, so swapping the two locals would exchange the values without any error.
			int accountId = stream.ReadInt32();
			string login = stream.ReadString();
			string name = stream.ReadString();
			// A single byte is cast straight to AccountType with no range check, so a byte with no
			// named member becomes an unnamed enum value.
			AccountType accountType = (AccountType)stream.ReadByte();

			return new AccountPreviewDto(accountId, name, login, accountType);
		}

		private static AccountDtoCollection ReadAccountDtoCollection(DeserializationStream stream)
		{
			return new AccountDtoCollection
			{
				Accounts = stream.ReadNullableArray(ReadAccountDto)
			};
		}

		private static AccountPreviewCollectionDto ReadAccountPreviewCollectionDto(DeserializationStream stream)
		{
			// The success flag comes before the list and is read first; the list itself may be
			// null.
			bool isResult = stream.ReadBoolean();
			IReadOnlyList<AccountPreviewDto> accounts = stream.ReadNullableCollection(ReadAccountPreviewDto);
			return new AccountPreviewCollectionDto(isResult, accounts);
		}

		private static OnlineAccountDto ReadOnlineAccountDto(DeserializationStream stream)
		{
			// The optional timestamp is read through ReadNullable with ReadDateTime as the element
			// reader, before the flag and the nested account.
			DateTime? lastTimeOnline = stream.ReadNullable(stream.ReadDateTime);
			bool isOnline = stream.ReadBoolean();
			AccountDto account = stream.ReadNullableClass(ReadAccountDto);
			return new OnlineAccountDto(lastTimeOnline, isOnline, account);
		}

		private static OnlineAccountDtoCollection ReadOnlineAccountDtoCollection(DeserializationStream stream)
		{
			return new OnlineAccountDtoCollection
			{
				Accounts = stream.ReadNullableArray(ReadOnlineAccountDto)
			};
		}

		private static OnlineAccountDtoV2 ReadOnlineAccountDtoV2(DeserializationStream stream)
		{
			DateTime? lastTimeOnline = stream.ReadNullable(stream.ReadDateTime);
			bool isOnline = stream.ReadBoolean();
			// Same layout as ReadOnlineAccountDto except that the nested object is
			// AccountExtraDataDto instead of AccountDto.
			AccountExtraDataDto account = stream.ReadNullableClass(ReadAccountExtraData);
			return new OnlineAccountDtoV2(lastTimeOnline, isOnline, account);
		}

		private static OnlineAccountDtoCollectionV2 ReadOnlineAccountDtoCollectionV2(DeserializationStream stream)
		{
			return new OnlineAccountDtoCollectionV2
			{
				Accounts = stream.ReadNullableArray(ReadOnlineAccountDtoV2)
			};
		}

		private static UsersCountingInfo ReadUsersCountingInfo(DeserializationStream stream)
		{
			// Both 64-bit counts are read before the flag is checked, so a failed result still
			// moves the stream past them and leaves it aligned for the next item.
			bool hasResult = stream.ReadBoolean();
			var totalUsersCount = stream.ReadInt64();
			var onlineUsersCount = stream.ReadInt64();
			if (!hasResult)
				return UsersCountingInfo.CreateFailedResult();

			return new UsersCountingInfo(onlineUsersCount, totalUsersCount);
		}

		/// <summary>
		/// The versioned helper supplies the stored version byte to the callback, which picks the
		/// layout.
		/// </summary>
		AccountAdditionalInfoDto ICustomReader<AccountAdditionalInfoDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadAdditionalAccountInfo);
		}

		SaveAccountRequest ICustomReader<SaveAccountRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadSaveAccountRequest);
		}

		SaveAccountRequestV3 ICustomReader<SaveAccountRequestV3>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadSaveAccountRequestV3);
		}

		AccountExtraDataDto ICustomReader<AccountExtraDataDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadAccountExtraData);
		}

		private static AccountAdditionalInfoDto ReadAdditionalAccountInfo(DeserializationStream stream, byte version)
		{
			// Example: version 1 reads only the blocking description and leaves the phone number
			// null; version 2, or the 3 that AccountsWriter stamps, reads both strings; version 0
			// throws SerializationException.
			if (version == 1)
				return ReadAdditionalAccountInfoV1(stream);

			if (version >= 2)
				return ReadAdditionalAccountInfoV2(stream);

			throw new System.Runtime.Serialization.SerializationException();
		}

		private static AccountAdditionalInfoDto ReadAdditionalAccountInfoV1(DeserializationStream stream)
		{
			string blockingDescription = stream.ReadString();
			return new AccountAdditionalInfoDto(blockingDescription, null);
		}

		private static AccountAdditionalInfoDto ReadAdditionalAccountInfoV2(DeserializationStream stream)
		{
			string blockingDescription = stream.ReadString();
			string phoneNumber = stream.ReadString();
			return new AccountAdditionalInfoDto(blockingDescription, phoneNumber);
		}

		private static AccountExtraDataDto ReadAccountExtraData(DeserializationStream stream)
		{
			int accountId = stream.ReadInt32();
			// The property map is a nested nullable object, so an account id can arrive with no
			// properties at all.
			PropertyContainer properties = stream.ReadNullableClass(ReadPropertyContainer);
			return new AccountExtraDataDto(accountId, properties);
		}
		
		private SaveAccountRequest ReadSaveAccountRequest(DeserializationStream stream, byte version)
		{
			// The outer version decides the nested layout: version 1 reads the additional info
			// without a phone number, and version 2 or higher reads it with one.
			if (version == 1)
				return ReadSaveAccountRequestV1(stream);

			if (version >= 2)
				return ReadSaveAccountRequestV2(stream);

			throw new System.Runtime.Serialization.SerializationException("Unknown version for SaveAccountRequest");
		}

		private SaveAccountRequest ReadSaveAccountRequestV1(DeserializationStream stream)
		{
			AccountDto account = stream.ReadNullableClass(ReadAccountDto);
			AccountAdditionalInfoDto accountAdditionalInfo = stream.ReadNullableClass(ReadAdditionalAccountInfoV1);
			return new SaveAccountRequest(account, accountAdditionalInfo);
		}

		private SaveAccountRequest ReadSaveAccountRequestV2(DeserializationStream stream)
		{
			AccountDto account = stream.ReadNullableClass(ReadAccountDto);
			AccountAdditionalInfoDto accountAdditionalInfo = stream.ReadNullableClass(ReadAdditionalAccountInfoV2);
			return new SaveAccountRequest(account, accountAdditionalInfo);
		}

		private SaveAccountRequestV3 ReadSaveAccountRequestV3(DeserializationStream stream)
		{
			// This request has no version byte; its layout is fixed as one nullable
			// AccountExtraDataDto.
			var accountExtraData = stream.ReadNullableClass(ReadAccountExtraData);
			return new SaveAccountRequestV3(accountExtraData);
		}

		private static PropertyContainer ReadPropertyContainer(DeserializationStream stream)
		{
			// ReadLength gives a nullable count; when it has no value the result is an empty
			// container, not null.
			int? length = stream.ReadLength();
			var properties = new Dictionary<string, string>(length ?? 0);
			if (length.HasValue)
				for (int i = 0; i < length.Value; i++)
				{
					var pair = ReadStringKeyStringValuePair(stream);
					// The indexer is used rather than Add, so a repeated key does not throw: for
					// pairs ("a","1") then ("a","2"), the map ends with a = "2".
					properties[pair.Key] = pair.Value;
				}
			return new PropertyContainer(properties);
		}

		private static KeyValuePair<string, string> ReadStringKeyStringValuePair(DeserializationStream stream)
		{
			// C# evaluates arguments left to right, so the key is read before the value, matching
			// the writer.
			return new KeyValuePair<string, string>(
				stream.ReadString(),
				stream.ReadString());
		}
	}
}
