/*
 * Turns account objects into the binary layout that AccountsReader reads back. Each public Write
 * overload passes a private field writer to the stream's nullable or versioned helpers, and the
 * field writers call each other for nested objects. Nothing marks field boundaries, so each
 * writer's field order is the contract the matching reader depends on. Additional info and
 * SaveAccountRequest are stamped with a version byte so that readers can still handle older
 * layouts.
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
	/// Account-related data writers, designed for usage via Reflection (Do not delete)
	/// </summary>
	[UsedImplicitly]
	public class AccountsWriter :
		ICustomWriter<AccountDto>,
		ICustomWriter<AccountDtoCollection>,
		ICustomWriter<AccountPreviewCollectionDto>,
		ICustomWriter<OnlineAccountDto>,
		ICustomWriter<OnlineAccountDtoCollection>,
		ICustomWriter<OnlineAccountDtoV2>,
		ICustomWriter<OnlineAccountDtoCollectionV2>,
		ICustomWriter<UsersCountingInfo>,
		ICustomWriter<AccountAdditionalInfoDto>,
		ICustomWriter<SaveAccountRequest>,
		ICustomWriter<SaveAccountRequestV3>,
		ICustomWriter<AccountExtraDataDto>
	{
		/// <summary>
		/// This is stamped on additional info and SaveAccountRequest; the reader treats any version
		/// of 2 or higher as the layout that includes a phone number, so 3 is read that way.
		/// </summary>
		private const byte Version = 3;

		/// <summary>
		/// Each unversioned overload hands its field writer to WriteNullableClass, which takes care
		/// of a null top-level object.
		/// </summary>
		public void Write(SerializationStream stream, AccountDto data)
		{
			stream.WriteNullableClass(data, WriteAccountDto);
		}

		public void Write(SerializationStream stream, AccountDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteAccountDtoCollection);
		}

		public void Write(SerializationStream stream, AccountPreviewCollectionDto data)
		{
			stream.WriteNullableClass(data, WriteAccountPreviewCollectionDto);
		}

		public void Write(SerializationStream stream, OnlineAccountDto data)
		{
			stream.WriteNullableClass(data, WriteOnlineAccountDto);
		}

		public void Write(SerializationStream stream, OnlineAccountDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteOnlineAccountDtoCollection);
		}

		public void Write(SerializationStream stream, OnlineAccountDtoV2 data)
		{
			stream.WriteNullableClass(data, WriteOnlineAccountDtoV2);
		}

		public void Write(SerializationStream stream, OnlineAccountDtoCollectionV2 data)
		{
			stream.WriteNullableClass(data, WriteOnlineAccountDtoCollectionV2);
		}

		public void Write(SerializationStream stream, UsersCountingInfo data)
		{
			stream.WriteNullableClass(data, WriteUsersCountingInfo);
		}

		public void Write(SerializationStream stream, AccountExtraDataDto data)
		{
			stream.WriteNullableClass(data, WriteAccountExtraData);
		}

		/// <summary>
		/// Keep this sequence identical to ReadAccountDto; the reader has no field tags to recover
		/// from a mismatch.
		/// </summary>
		private static void WriteAccountDto(SerializationStream stream, AccountDto data)
		{
			stream.Write(data.AccountId);
			stream.Write(data.CompanyId);
			stream.Write(data.CreationDate);
			stream.Write(data.Description);
			stream.Write(data.IsEnabled);
			stream.Write(data.Login);
			stream.Write(data.Name);
			stream.Write(data.Password);
			stream.Write(data.UserType);
		}

		private static void WriteAccountPreviewDto(SerializationStream stream, AccountPreviewDto data)
		{
			stream.Write(data.AccountId);
			stream.Write(data.Login);
			stream.Write(data.Name);
			// The enum is narrowed to one byte because the reader reads a single byte and casts it
			// back.
			stream.Write((byte)data.AccountType);
		}

		private static void WriteAccountDtoCollection(SerializationStream stream, AccountDtoCollection data)
		{
			stream.WriteNullableArray(data.Accounts, WriteAccountDto);
		}

		private static void WriteAccountPreviewCollectionDto(SerializationStream stream, AccountPreviewCollectionDto data)
		{
			// The success flag goes first, then the possibly null list, matching the reader's
			// order.
			stream.Write(data.IsSuccess);
			stream.WriteNullableCollection(data.Accounts, WriteAccountPreviewDto);
		}

		private static void WriteOnlineAccountDto(SerializationStream stream, OnlineAccountDto data)
		{
			// The method group stream.Write resolves to the DateTime overload here, because the
			// nullable holds a DateTime.
			stream.WriteNullable(data.LastTimeOnline, stream.Write);
			stream.Write(data.IsOnline);
			stream.WriteNullableClass(data.Account, WriteAccountDto);
		}

		private static void WriteOnlineAccountDtoCollection(SerializationStream stream, OnlineAccountDtoCollection data)
		{
			stream.WriteNullableArray(data.Accounts, WriteOnlineAccountDto);
		}

		private static void WriteOnlineAccountDtoV2(SerializationStream stream, OnlineAccountDtoV2 data)
		{
			stream.WriteNullable(data.LastTimeOnline, stream.Write);
			stream.Write(data.IsOnline);
			stream.WriteNullableClass(data.Account, WriteAccountExtraData);
		}

		private static void WriteOnlineAccountDtoCollectionV2(SerializationStream stream, OnlineAccountDtoCollectionV2 data)
		{
			stream.WriteNullableArray(data.Accounts, WriteOnlineAccountDtoV2);
		}

		private static void WriteUsersCountingInfo(SerializationStream stream, UsersCountingInfo data)
		{
			// The flag and both counts are always written, even for a failed result, so the
			// payload has the same length either way and the reader can skip past it.
			stream.Write(data.HasResult);
			stream.Write(data.OnlineUsersCount);
			stream.Write(data.TotalUsersCount);
		}
		public void Write(SerializationStream stream, AccountAdditionalInfoDto data)
		{
			// Writes the current version before the fields; readers use it to choose the layout
			// with the phone number.
			stream.WriteNullableClassWithVersion(data, Version, WriteAdditionalAccountInfoDto);
		}

		public void Write(SerializationStream stream, SaveAccountRequest data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteSaveAccountRequest);
		}

		public void Write(SerializationStream stream, SaveAccountRequestV3 data)
		{
			stream.WriteNullableClass(data, WriteSaveAccountRequestV3);
		}

		/// <summary>
		/// Both strings are always written, which is the version 2 and later layout the reader
		/// expects under a stamp of 3.
		/// </summary>
		private static void WriteAdditionalAccountInfoDto(SerializationStream stream, AccountAdditionalInfoDto data)
		{
			stream.Write(data.BlockingDescription);
			stream.Write(data.PhoneNumber);
		}

		private static void WriteAccountExtraData(SerializationStream stream, AccountExtraDataDto data)
		{
			stream.Write(data.AccountId);
			stream.WriteNullableClass(data.Properties, WritePropertyContainer);
		}

		private void WriteSaveAccountRequest(SerializationStream stream, SaveAccountRequest data)
		{
			stream.WriteNullableClass(data.Account, WriteAccountDto);
			// The nested additional info has no version byte of its own; the reader picks its
			// layout from the outer SaveAccountRequest version.
			stream.WriteNullableClass(data.AccountAdditionalInfo, WriteAdditionalAccountInfoDto);
		}

		private void WriteSaveAccountRequestV3(SerializationStream stream, SaveAccountRequestV3 data)
		{
			stream.WriteNullableClass(data.AccountExtraData, WriteAccountExtraData);
		}

		private static void WritePropertyContainer(SerializationStream stream, PropertyContainer data)
		{
			// If called with null, this writes a length of 0 and no pairs, the same bytes as an
			// empty container.
			if (data == null)
			{
				stream.WriteLength(0);
				return;
			}
			stream.WriteLength(data.Count);
			// Each entry is a string key and string value pair, written with the key first.
			foreach (var property in data)
				WriteStringKeyStringValuePair(stream, property);
		}

		private static void WriteStringKeyStringValuePair(SerializationStream stream, KeyValuePair<string, string> data)
		{
			// Key then value, the order the reader builds its KeyValuePair in.
			stream.Write(data.Key);
			stream.Write(data.Value);
		}
	}
}
