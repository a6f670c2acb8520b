/*
 * Exposes a single public, writable static Guid field as the core token system identifier.
 */
using System;

namespace Scout.Plugins.Core.DriverTokens.Core
{
    public static class CoreTokenSystemId
    {
        public static Guid TokenSystemId = Guid.Empty;
    }
}
