/*
 * Holds the fixed identifiers that the two profile providers return from ProfileId.
 */
using System;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public static class GridProfileIds
    {
        public static readonly Guid DispatcherProfileId = new Guid("981727E2-5BE6-4E8A-9F17-4890E086E6A9");
        public static readonly Guid DiagnosticsProfileId = new Guid("469192f4-36f7-4107-ac75-73e79079c824");
    }
}
