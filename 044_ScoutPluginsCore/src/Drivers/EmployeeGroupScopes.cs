/*
 * Holds a group id with the scope ids linked to it; the constructor sets both once, and the
 * collection is kept as passed rather than copied.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Drivers
{
    public class EmployeeGroupScopes
    {
        public int GroupId { get; private set; }

        public IReadOnlyCollection<int> ScopeIds { get; private set; }

        public EmployeeGroupScopes(
            int groupId,
            IReadOnlyCollection<int> scopeIds)
        {
            this.GroupId = groupId;
            this.ScopeIds = scopeIds;
        }
    }
}
