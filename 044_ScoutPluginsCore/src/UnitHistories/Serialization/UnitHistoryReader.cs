/*
 * Deserializes unit history entries and their collections, the counterpart of UnitHistoryWriter.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.UnitHistories.Serialization
{
	public class UnitHistoryReader : ICustomReader<UnitHistoryItemDto>, ICustomReader<UnitHistoryItemDtoCollection>
	{
		UnitHistoryItemDto ICustomReader<UnitHistoryItemDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitHistoryDto);
		}

		UnitHistoryItemDtoCollection ICustomReader<UnitHistoryItemDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitHistoryDtoCollection);
		}

		/// <summary>
		/// Fields are read in the exact order the writer writes them: Id, UnitId, nullable
		/// DeviceId, ChangeTimeUtc, Login. Changing one side without the other misreads every later
		/// field.
		/// </summary>
		private static UnitHistoryItemDto ReadUnitHistoryDto(DeserializationStream stream)
		{
			return new UnitHistoryItemDto
			{
				Id = stream.ReadInt32(),
				UnitId = stream.ReadInt32(),
				DeviceId = stream.ReadNullable(stream.ReadDeviceId),
				ChangeTimeUtc = stream.ReadDateTime(),
				Login = stream.ReadString()
			};
		}

		/// <summary>
		/// The item array itself may come back null, matching WriteNullableArray on the writer
		/// side.
		/// </summary>
		private static UnitHistoryItemDtoCollection ReadUnitHistoryDtoCollection(DeserializationStream stream)
		{
			return new UnitHistoryItemDtoCollection
			{
				UnitHistoryItems = stream.ReadNullableArray(ReadUnitHistoryDto)
			};
		}
	}
}
