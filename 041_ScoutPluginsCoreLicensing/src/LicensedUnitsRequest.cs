/*
 * Pairs an array of integer unit ids with a list of extension Guids.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Licensing
{
    public class LicensedUnitsRequest
    {
        public int[] UnitIds { get; set; }
        public IList<Guid> ExtensionIds { get; set; }
    }
}
