/*
 * Pairs a position id with its scope roles. Both are set once in the constructor, which stores the
 * collection reference unchanged.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Positions
{
    public class PositionScopes
    {
        public PositionScopes(int positionId, IReadOnlyCollection<ScopeRole> scopeIds)
        {
            PositionId = positionId;
            ScopeIds = scopeIds;
        }

        public int PositionId { get; private set; }

        public IReadOnlyCollection<ScopeRole> ScopeIds { get; private set; }
    }
}
