/*
 * Deserializes four types: the terminal spam-day request and response, and the per-object
 * message-count request and response. Each type has an explicit interface Read that passes a
 * version-aware callback to the stream. Every callback accepts only version 1 and otherwise throws
 * SerializationException naming the version. Field order must match TerminalSpamWriter. Arrays
 * come first, and responses then carry a success flag and an error text. Each spam-day entry holds
 * two Int32 values followed by a nullable Int64 and a nullable DateTime.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalSpams.Serialization
{
	public class TerminalSpamReader : 
		ICustomReader<TerminalSpamDaysResponse>,
		ICustomReader<TerminalSpamDaysRequest>,
		ICustomReader<ObjectsMessageCountRequest>,
		ICustomReader<ObjectsMessageCountResponse>
	{
		/// <summary>
		/// Explicit implementations let one class act as four readers; callers reach each Read only
		/// through its interface type.
		/// </summary>
		TerminalSpamDaysRequest ICustomReader<TerminalSpamDaysRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadTerminalSpamDaysRequest);
		}

		TerminalSpamDaysResponse ICustomReader<TerminalSpamDaysResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadTerminalSpamDaysResponse);
		}

		ObjectsMessageCountRequest ICustomReader<ObjectsMessageCountRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadUnitsMessageCountRequest);
		}

		ObjectsMessageCountResponse ICustomReader<ObjectsMessageCountResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadUnitsMessageCountResponse);
		}

		private TerminalSpamDaysRequest ReadTerminalSpamDaysRequest(DeserializationStream stream, byte version)
		{
			// The request body is just an array of Int32 terminal ids.
			if (version == 1)
				return new TerminalSpamDaysRequest(stream.ReadArray(stream.ReadInt32));

			throw new SerializationException(string.Format("version={0}", version));
		}

		private TerminalSpamDaysResponse ReadTerminalSpamDaysResponse(DeserializationStream stream, byte version)
		{
			if (version == 1)
			{
				// Entries come before the flag and error text, in the order
				// WriteTerminalSpamDaysResponse emits them.
				var terminalInfos = stream.ReadArray(ReadTerminalSpamDayInfo);
				var isSuccessful = stream.ReadBoolean();
				var errorText = stream.ReadString();
				return new TerminalSpamDaysResponse(terminalInfos, isSuccessful, errorText);	
			}

			throw new SerializationException(string.Format("version={0}", version));
		}

		private ObjectsMessageCountRequest ReadUnitsMessageCountRequest(DeserializationStream stream, byte version)
		{
			if (version == 1)
			{
				// Ids first, then the start and end of the period, in the order
				// WriteUnitsMessageCountRequest writes them.
				var objectIds = stream.ReadArray(stream.ReadInt32);
				var periodBeginUtc = stream.ReadDateTime();
				var periodEndUtc = stream.ReadDateTime();

				return new ObjectsMessageCountRequest
				{
					ObjectIds = objectIds,
					PeriodBeginUtc = periodBeginUtc,
					PeriodEndUtc = periodEndUtc
				};
			}

			throw new SerializationException(string.Format("version={0}", version));
		}

		private ObjectsMessageCountResponse ReadUnitsMessageCountResponse(DeserializationStream stream, byte version)
		{
			if (version == 1)
			{
				// The array, then success flag, then error text. Changing this order without
				// changing the writer shifts every later field.
				var datas = stream.ReadArray(ReadUnitMessageCount);
				var isSuccessful = stream.ReadBoolean();
				var errorText = stream.ReadString();
				return new ObjectsMessageCountResponse
				{
					Datas = datas,
					IsSuccessful = isSuccessful,
					ErrorText = errorText
				};
			}

			throw new SerializationException(string.Format("version={0}", version));
		}

		/// <summary>
		/// Four fields in writer order. The last two are wrapped by ReadNullable so they can be
		/// absent.
		/// </summary>
		private TerminalSpamDayInfo ReadTerminalSpamDayInfo(DeserializationStream stream)
		{
			var terminalId = stream.ReadInt32();
			// Passed to the constructor as the second argument; the writer emits this field from
			// SpamDayCount.
			var numberOfSpamDays = stream.ReadInt32();
			var maxMessagesPerDay = stream.ReadNullable(stream.ReadInt64);
			var maxMessagesDay = stream.ReadNullable(stream.ReadDateTime);
			return new TerminalSpamDayInfo(terminalId, numberOfSpamDays, maxMessagesPerDay, maxMessagesDay);
		}

		/// <summary>
		/// Reads object id then message count, matching WriteUnitMessageCount.
		/// </summary>
		private ObjectMessageCount ReadUnitMessageCount(DeserializationStream stream)
		{
			var unitId = stream.ReadInt32();
			var messageCount = stream.ReadInt32();

			return new ObjectMessageCount
			{
				ObjectId = unitId,
				MessageCount = messageCount
			};
		}
	}
}
