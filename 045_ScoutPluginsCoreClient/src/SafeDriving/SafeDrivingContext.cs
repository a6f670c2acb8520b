/*
 * Holds safe driving profiles and speed profiles as two read-only lists. The constructor keeps the
 * references it receives, so either list may be null.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.SafeDriving
{
    public class SafeDrivingContext
    {
        public IReadOnlyList<SafeDrivingProfile> SafeDrivingProfiles { get; private set; }
        public IReadOnlyList<SafeDrivingSpeedProfile> SpeedProfiles { get; private set; }

        public SafeDrivingContext(IReadOnlyList<SafeDrivingProfile> safeDrivingProfiles,
            IReadOnlyList<SafeDrivingSpeedProfile> speedProfiles)
        {
            SafeDrivingProfiles = safeDrivingProfiles;
            SpeedProfiles = speedProfiles;
        }
    }
}
