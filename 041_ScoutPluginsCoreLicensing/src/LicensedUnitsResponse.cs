/*
 * Holds the licensed unit ids as a read-only integer collection.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Licensing
{
    public class LicensedUnitsResponse
    {
        public IReadOnlyCollection<int> LicensedUnitIds { get; set; }
    }
}
