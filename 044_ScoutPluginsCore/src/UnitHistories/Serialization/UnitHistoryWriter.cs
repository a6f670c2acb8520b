/*
 * Serializes unit history entries and their collections in the field order UnitHistoryReader
 * expects.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.UnitHistories.Serialization
{
	public class UnitHistoryWriter : ICustomWriter<UnitHistoryItemDto>, ICustomWriter<UnitHistoryItemDtoCollection>
	{
		void ICustomWriter<UnitHistoryItemDto>.Write(SerializationStream stream, UnitHistoryItemDto data)
		{
			stream.WriteNullableClass(data, WriteUnitHistoryDto);
		}

		void ICustomWriter<UnitHistoryItemDtoCollection>.Write(SerializationStream stream, UnitHistoryItemDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteUnitHistoryDtoCollection);
		}

		/// <summary>
		/// Only DeviceId goes through WriteNullable; the order Id, UnitId, DeviceId, ChangeTimeUtc,
		/// Login must stay in step with ReadUnitHistoryDto.
		/// </summary>
		private static void WriteUnitHistoryDto(SerializationStream stream, UnitHistoryItemDto data)
		{
			stream.Write(data.Id);
			stream.Write(data.UnitId);
			stream.WriteNullable(data.DeviceId, stream.Write);
			stream.Write(data.ChangeTimeUtc);
			stream.Write(data.Login);
		}

		private static void WriteUnitHistoryDtoCollection(SerializationStream stream, UnitHistoryItemDtoCollection data)
		{
			// Each array element is written with the same routine as a single entry, and a null
			// array is accepted.
			stream.WriteNullableArray(data.UnitHistoryItems, WriteUnitHistoryDto);
		}
	}
}
