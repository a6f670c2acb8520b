/*
 * Immutable profile with an integer id, a name, and default allowed and critical speeds in km/h.
 * The constructor stores the values without checking their order or sign.
 */
using System;

namespace Scout.Plugins.Core.Client.SafeDriving
{
    public class SafeDrivingProfile
    {
        public int ProfileId { get; private set; }
        public String Name { get; private set; }
        public Double DefaultAllowedSpeedKmh { get; private set; }
        public Double DefaultCriticalSpeedKmh { get; private set; }

        public SafeDrivingProfile(int profileId, String name, Double defaultAllowedSpeedKmh, Double defaultCriticalSpeedKmh)
        {
            ProfileId = profileId;
            Name = name;
            DefaultAllowedSpeedKmh = defaultAllowedSpeedKmh;
            DefaultCriticalSpeedKmh = defaultCriticalSpeedKmh;
        }
    }
}
