/*
 * Deserializes unit notes and note collections, mirroring UnitNoteWriter field for field.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.UnitNotes.Serialization
{
	public class UnitNoteReader : ICustomReader<UnitNoteDto>, ICustomReader<UnitNoteDtoCollection>
	{
		UnitNoteDto ICustomReader<UnitNoteDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitNoteDto);
		}

		UnitNoteDtoCollection ICustomReader<UnitNoteDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitNoteDtoCollection);
		}

		/// <summary>
		/// Reads Id, UnitId, AccountId, AccountName, TimeStampUtc and Text in that order. The order
		/// must match WriteUnitNoteDto, or later fields are misread.
		/// </summary>
		private static UnitNoteDto ReadUnitNoteDto(DeserializationStream stream)
		{
			return new UnitNoteDto
			{
				Id = stream.ReadInt32(),
				UnitId = stream.ReadInt32(),
				AccountId = stream.ReadInt32(),
				AccountName = stream.ReadString(),
				TimeStampUtc = stream.ReadDateTime(),
				Text = stream.ReadString()
			};
		}

		/// <summary>
		/// The notes array may come back null, as WriteNullableArray allows.
		/// </summary>
		private static UnitNoteDtoCollection ReadUnitNoteDtoCollection(DeserializationStream stream)
		{
			return new UnitNoteDtoCollection
			{
				UnitNotes = stream.ReadNullableArray(ReadUnitNoteDto)
			};
		}
	}
}
