/*
 * Serializes unit notes and note collections in the order UnitNoteReader reads them.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.UnitNotes.Serialization
{
	public class UnitNoteWriter : ICustomWriter<UnitNoteDto>, ICustomWriter<UnitNoteDtoCollection>
	{
		void ICustomWriter<UnitNoteDto>.Write(SerializationStream stream, UnitNoteDto data)
		{
			stream.WriteNullableClass(data, WriteUnitNoteDto);
		}

		void ICustomWriter<UnitNoteDtoCollection>.Write(SerializationStream stream, UnitNoteDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteUnitNoteDtoCollection);
		}

		/// <summary>
		/// No field here is optional; the six values go out in a fixed order that ReadUnitNoteDto
		/// depends on.
		/// </summary>
		private static void WriteUnitNoteDto(SerializationStream stream, UnitNoteDto data)
		{
			stream.Write(data.Id);
			stream.Write(data.UnitId);
			stream.Write(data.AccountId);
			stream.Write(data.AccountName);
			stream.Write(data.TimeStampUtc);
			stream.Write(data.Text);
		}

		private static void WriteUnitNoteDtoCollection(SerializationStream stream, UnitNoteDtoCollection data)
		{
			// Reuses the single-note routine for every element of a possibly null array.
			stream.WriteNullableArray(data.UnitNotes, WriteUnitNoteDto);
		}
	}
}
