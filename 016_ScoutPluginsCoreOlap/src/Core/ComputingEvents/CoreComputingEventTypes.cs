/*
 * Exposes a single fixed Guid value through the static field Ixvozo.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.ComputingEvents
{
    public static class CoreComputingEventTypes
    {
        public static Guid Ixvozo = new Guid("CE024550-5543-4ADF-B730-8DE18F913A9F");
    }
}
