/*
 * Wrapper carrying an array of unit history entries for serialization.
 */
namespace Scout.Plugins.Core.UnitHistories
{
	public class UnitHistoryItemDtoCollection
	{
		public UnitHistoryItemDto[] UnitHistoryItems { get; set; }
	}
}
