/*
 * Pairs one group id with a read-only collection of scope ids. Both values are set once, through
 * the constructor.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.GeoZones
{
    public class GeofenceGroupScopes
    {
        public int GroupId { get; private set; }
        public IReadOnlyCollection<int> ScopeIds { get; private set; }

        public GeofenceGroupScopes(int groupId, IReadOnlyCollection<int> scopeIds)
        {
            this.GroupId = groupId;
            this.ScopeIds = scopeIds;
        }
    }
}
