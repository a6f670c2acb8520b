/*
 * Immutable link from one unit to the ids of its scopes, set in the constructor.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Units
{
    public class UnitScopes
    {
        public int UnitId { get; private set; }

        public IReadOnlyCollection<int> ScopeIds { get; private set; }

        public UnitScopes(int unitId, IReadOnlyCollection<int> scopeIds)
        {
            UnitId = unitId;
            ScopeIds = scopeIds;
        }
    }
}
