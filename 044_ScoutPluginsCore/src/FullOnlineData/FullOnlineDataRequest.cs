/*
 * Request listing the unit ids whose full online data HttpFullOnlineDataRepository posts for; the
 * list is stored as given.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.FullOnlineData
{
    public class FullOnlineDataRequest
    {
        public IReadOnlyList<int> UnitIds { get; private set; }

        public FullOnlineDataRequest(IReadOnlyList<int> unitIds)
        {
            UnitIds = unitIds;
        }
    }
}
