/*
 * Decodes the four studio notification messages from a DeserializationStream for the HTTP proxy,
 * which registers one instance of this class for all four types. Each explicit ICustomReader.Read
 * wraps a private static reader in ReadNullableClass, pairing with WriteNullableClass in
 * StudioNotificationWriter. Fields are read by position with no names in the stream, so each
 * reader must take fields in exactly the order the matching writer method puts them out, or every
 * later field is misread.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio.Serialization
{
	/// <summary>
	/// Reader of <see cref="StudioNotificationResponse"/>.
	/// </summary>
	public sealed class StudioNotificationReader : ICustomReader<StudioNotificationResponse>, ICustomReader<StudioNotificationRequest>, ICustomReader<StudioNotificationJournalRequest>, ICustomReader<StudioNotificationJournalResponse>
	{
		//******************** Response ********************//

		StudioNotificationResponse ICustomReader<StudioNotificationResponse>.Read(DeserializationStream stream)
		{
			// A response is read as a nullable wrapper around its body, mirroring
			// Write(SerializationStream, StudioNotificationResponse).
			return stream.ReadNullableClass(ReadStudioNotificationResponse);
		}

		private static StudioNotificationResponse ReadStudioNotificationResponse(DeserializationStream stream)
		{
			// The order is items, then error, then error text, the same as
			// WriteStudioNotificationResponse; the item list is nullable because error-only
			// responses carry no notifications.
			IReadOnlyList<StudioNotificationItem> items = stream.ReadNullableCollection(ReadStudioNotificaionItem);
			StudioNotificationError? error = stream.ReadNullable(ReadStudioNotificationError);
			String errorText = stream.ReadString();

			return new StudioNotificationResponse(items, error, errorText);
		}

		private static StudioNotificationError ReadStudioNotificationError(DeserializationStream stream)
		{
			// The error travels as one byte, matching the (byte) cast in WriteNotificationError; a
			// C# enum cast does not check the value, so a byte with no named member still becomes
			// a StudioNotificationError.
			return (StudioNotificationError)stream.ReadByte();
		}

		/// <summary>
		/// The eight fields follow the order of WriteStudioNotificationItem: three times, trigger
		/// GUID, title, text, colour, then properties.
		/// </summary>
		private static StudioNotificationItem ReadStudioNotificaionItem(DeserializationStream stream)
		{
			DateTime receiveTimeUtc = stream.ReadDateTime();
			DateTime eventBegin = stream.ReadDateTime();
			DateTime eventEnd = stream.ReadDateTime();
			Guid triggerType = stream.ReadGuid();
			String title = stream.ReadString();
			String text = stream.ReadString();
			// The colour has no null marker, so exactly four bytes are always consumed here.
			StudioNotificationColor color = ReadNotificationColor(stream);
			PropertyContainer properties = stream.ReadNullableClass(ReadPropertyContainer);

			return new StudioNotificationItem(receiveTimeUtc, eventBegin, eventEnd, triggerType, title, text, color, properties);
		}

		/// <summary>
		/// The bytes are taken as alpha, red, green, blue; for example, FF 00 80 00 gives alpha
		/// 255, red 0, green 128, blue 0.
		/// </summary>
		private static StudioNotificationColor ReadNotificationColor(DeserializationStream stream)
		{
			Byte alpha = stream.ReadByte();
			Byte red = stream.ReadByte();
			Byte green = stream.ReadByte();
			Byte blue = stream.ReadByte();

			return new StudioNotificationColor(alpha, red, green, blue);
		}

		private static PropertyContainer ReadPropertyContainer(DeserializationStream stream)
		{
			// A missing length gives an empty container, not null, and the writer puts out length
			// 0 for a null container, so both cases end up as an empty container.
			Int32? length = stream.ReadLength();
			if (length.HasValue)
			{
				// The dictionary is sized in advance from the length read just before.
				Dictionary<String, String> properties = new Dictionary<string, string>(length.Value);
				for (Int32 i = 0; i < length.Value; i++)
				{
					KeyValuePair<String, String> property = ReadStringKeyStringValuePair(stream);
					// The indexer is used rather than Add, so a repeated key overwrites the
					// earlier value instead of throwing; the last pair read wins.
					properties[property.Key] = property.Value;
				}

				return new PropertyContainer(properties);
			}
			else
			{
				return new PropertyContainer(new Dictionary<String, String>(0));
			}
		}

		private static KeyValuePair<String, String> ReadStringKeyStringValuePair(DeserializationStream stream)
		{
			String key = stream.ReadString();
			String value = stream.ReadString();

			return new KeyValuePair<String, String>(key, value);
		}


		//******************** Request ********************//

		StudioNotificationRequest ICustomReader<StudioNotificationRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStudioNotificationRequest);
		}

		private static StudioNotificationRequest ReadStudioNotificationRequest(DeserializationStream stream)
		{
			// The time is nullable on the wire, matching WriteStudioNotificationRequest.
			DateTime? lastNotificationTime = stream.ReadNullable(stream.ReadDateTime);

			return new StudioNotificationRequest(lastNotificationTime);
		}



		//******************** Journal Request ********************//

		StudioNotificationJournalRequest ICustomReader<StudioNotificationJournalRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStudioNotificationJournalRequest);
		}

		private static StudioNotificationJournalRequest ReadStudioNotificationJournalRequest(DeserializationStream stream)
		{
			// The stream order is chunk size, begin, end, unit ID, which is the constructor's
			// parameter order and not the field declaration order of
			// StudioNotificationJournalRequest.
			Int32 chunkSize = stream.ReadInt32();
			DateTime begin = stream.ReadDateTime();
			DateTime end = stream.ReadDateTime();
			Int32? unitId = stream.ReadNullable(stream.ReadInt32);

			return new StudioNotificationJournalRequest(chunkSize, begin, end, unitId);
		}



		//******************** Journal Response ********************//

		StudioNotificationJournalResponse ICustomReader<StudioNotificationJournalResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStudioNotificationJournalResponse);
		}

		private static StudioNotificationJournalResponse ReadStudioNotificationJournalResponse(DeserializationStream stream)
		{
			// The order is entries, error, error text, offset; the offset comes last, as in
			// WriteStudioNotificationJournalResponse.
			IReadOnlyList<StudioNotificationJournalEntry> entries = stream.ReadNullableCollection(ReadStudioNotificaionJournalEntry);
			StudioNotificationError? error = stream.ReadNullable(ReadStudioNotificationError);
			String errorText = stream.ReadString();
			TimeSpan? localTimeOffset = stream.ReadNullable(stream.ReadTimeSpan);

			return new StudioNotificationJournalResponse(entries, error, errorText, localTimeOffset);
		}

		private static StudioNotificationJournalEntry ReadStudioNotificaionJournalEntry(DeserializationStream stream)
		{
			Int32 unitId = stream.ReadInt32();
			Int32 triggerId = stream.ReadInt32();
			DateTime eventEnd = stream.ReadDateTime();
			// The entry payload is read as a raw byte array and is not interpreted here.
			Byte[] data = stream.ReadByteArray();

			return new StudioNotificationJournalEntry(unitId, triggerId, eventEnd, data);
		}
	}
}
