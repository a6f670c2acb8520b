/*
 * Serializes the four spam-day and message-count types that TerminalSpamReader reads, each under a
 * fixed version 1 with one nested method per type. Responses write their array before the success
 * flag and error text. A spam-day entry writes its id and day count, then its two nullable values.
 * Field order and version here must change together with the reader, which throws on any version
 * but 1.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalSpams.Serialization
{
	public class TerminalSpamWriter : 
		ICustomWriter<TerminalSpamDaysRequest>,
		ICustomWriter<TerminalSpamDaysResponse>, 
		ICustomWriter<ObjectsMessageCountRequest>, 
		ICustomWriter<ObjectsMessageCountResponse>
	{
		/// <summary>
		/// These public overloads are picked by argument type and implement all four writer
		/// interfaces implicitly.
		/// </summary>
		public void Write(SerializationStream stream, TerminalSpamDaysResponse data)
		{
			stream.WriteNullableClassWithVersion(data, 1, WriteTerminalSpamDaysResponse);
		}

		public void Write(SerializationStream stream, TerminalSpamDaysRequest data)
		{
			stream.WriteNullableClassWithVersion(data, 1, WriteTerminalSpamDaysRequest);
		}

		public void Write(SerializationStream stream, ObjectsMessageCountResponse data)
		{
			stream.WriteNullableClassWithVersion(data, 1, WriteUnitsMessageCountResponse);
		}

		public void Write(SerializationStream stream, ObjectsMessageCountRequest data)
		{
			stream.WriteNullableClassWithVersion(data, 1, WriteUnitsMessageCountRequest);
		}

		private void WriteTerminalSpamDaysResponse(SerializationStream stream, TerminalSpamDaysResponse dto)
		{
			stream.WriteArray(dto.TerminalInfos, WriteTerminalSpamDayInfo);
			stream.Write(dto.IsSuccessful);
			stream.Write(dto.ErrorText);
		}

		private void WriteTerminalSpamDayInfo(SerializationStream stream, TerminalSpamDayInfo dto)
		{
			stream.Write(dto.TerminalId);
			stream.Write(dto.SpamDayCount);
			// The stream.Write method group resolves to the overload for the wrapped type. These
			// two lines must match the reader's ReadInt64 and ReadDateTime.
			stream.WriteNullable(dto.MaxMessagesPerDay, stream.Write);
			stream.WriteNullable(dto.MaxMessagesDay, stream.Write);
		}

		private void WriteTerminalSpamDaysRequest(SerializationStream stream, TerminalSpamDaysRequest dto)
		{
			// Each terminal id is written with the matching stream.Write overload; the reader
			// reads them back as Int32.
			stream.WriteArray(dto.TerminalIds, stream.Write);	
		}

		private void WriteUnitsMessageCountRequest(SerializationStream stream, ObjectsMessageCountRequest dto)
		{
			stream.WriteArray(dto.ObjectIds, stream.Write);
			stream.Write(dto.PeriodBeginUtc);
			stream.Write(dto.PeriodEndUtc);
		}

		private void WriteUnitsMessageCountResponse(SerializationStream stream, ObjectsMessageCountResponse dto)
		{
			// The array comes first, then the flag and text, mirroring
			// ReadUnitsMessageCountResponse.
			stream.WriteArray(dto.Datas, WriteUnitMessageCount);
			stream.Write(dto.IsSuccessful);
			stream.Write(dto.ErrorText);
		}

		private void WriteUnitMessageCount(SerializationStream stream, ObjectMessageCount dto)
		{
			stream.Write(dto.ObjectId);
			stream.Write(dto.MessageCount);
		}
	}
}
