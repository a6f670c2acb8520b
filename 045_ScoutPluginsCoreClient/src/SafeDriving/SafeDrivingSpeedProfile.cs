/*
 * Immutable speed profile with an id, a name, and allowed and critical speeds in km/h, stored as
 * given. Nothing here requires the critical speed to exceed the allowed one.
 */
using System;

namespace Scout.Plugins.Core.Client.SafeDriving
{
    public class SafeDrivingSpeedProfile
    {
        public int ProfileId { get; private set; }
        public String Name { get; private set; }
        public Double AllowedSpeedKmh { get; private set; }
        public Double CriticalSpeedKmh { get; private set; }

        public SafeDrivingSpeedProfile(int profileId, string name, double allowedSpeedKmh, double criticalSpeedKmh)
        {
            ProfileId = profileId;
            Name = name;
            AllowedSpeedKmh = allowedSpeedKmh;
            CriticalSpeedKmh = criticalSpeedKmh;
        }
    }
}
