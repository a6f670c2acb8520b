/*
 * Immutable pair of a position role and a scope id. default(ScopeRole) has the default role and
 * ScopeId 0.
 */
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Positions
{
    public struct ScopeRole
    {
        public readonly PositionRole Role;
        public readonly int ScopeId;

        public ScopeRole(PositionRole role, int scopeId)
        {
            Role = role;
            ScopeId = scopeId;
        }
    }
}
