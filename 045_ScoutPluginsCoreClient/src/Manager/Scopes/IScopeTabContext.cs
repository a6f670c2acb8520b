/*
 * The context handed to scope tab providers, giving arrays of all scopes, positions and unit
 * types.
 */
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public interface IScopeTabContext
    {
        ScopeDto[] GetAllScopes();
        PositionDto[] GetAllPositions();
        UnitTypeDto[] GetAllUnitTypes();
    }
}
