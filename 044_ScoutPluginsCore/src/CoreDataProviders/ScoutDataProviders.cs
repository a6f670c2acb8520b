/*
 * Holds a fixed GUID that identifies the socket data provider.
 */
using System;

namespace Scout.Plugins.Core.CoreDataProviders
{
    public static class ScoutDataProviders
    {
        public static readonly Guid ScoutSocket = new Guid("F62513F2-2CF1-4543-A12F-A069B3EE1E10");
    }
}
