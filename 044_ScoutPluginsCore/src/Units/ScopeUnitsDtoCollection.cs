/*
 * Wrapper holding an array of ScopeUnitsDto entries for transfer.
 */
namespace Scout.Plugins.Core.Units
{
	public class ScopeUnitsDtoCollection
	{
		public ScopeUnitsDto[] Scopes { get; set; }
	}
}
