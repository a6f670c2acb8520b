/*
 * Wrapper carrying an array of unit notes for serialization.
 */
namespace Scout.Plugins.Core.UnitNotes
{
	public class UnitNoteDtoCollection
	{
		public UnitNoteDto[] UnitNotes { get; set; }
	}
}
