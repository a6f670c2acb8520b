/*
 * Holds a fixed extension GUID, distinct from the value of ScoutProtocols.ScoutAt100.
 */
using System;

namespace Scout.Plugins.Core.CoreProtocols.ScoutAt100
{
    public static class ScoutAt100Id
    {
        public static readonly Guid ExtensionId = new Guid("6dc5d233-4cfe-bf39-acbf-5b10990acc2c");
    }
}
