/*
 * Immutable pairing of a scope's id and name with the ids of its units, all set in the
 * constructor.
 */
namespace Scout.Plugins.Core.Units
{
    public class ScopeUnitIds
    {
        public ScopeUnitIds(int scopeId, string scopeName, int[] unitIds)
        {
            ScopeId = scopeId;
            UnitIds = unitIds;
            ScopeName = scopeName;
        }

        public int ScopeId { get; }

        public string ScopeName { get; }

        public int[] UnitIds { get; }
    }
}
