/*
 * Describes one new speed profile: its name, the geofence ids it applies to, and allowed and
 * critical speeds in km/h, all set once by the constructor.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedProfileCreateRequest
    {
        public string Name { get; private set; }
        public IReadOnlyList<int> GeofenceIds { get; private set; }
        public double AllowedSpeedKmh { get; private set; }
        public double CriticalSpeedKmh { get; private set; }
        /// <summary>
        /// Neither speed nor the geofence list is checked, so any values are kept as given.
        /// </summary>
        public SdSpeedProfileCreateRequest(string name,
                                           IReadOnlyList<int> geofenceIds,
                                           double allowedSpeedKmh,
                                           double criticalSpeedkmh)
        {
            Name = name;
            GeofenceIds = geofenceIds;
            AllowedSpeedKmh = allowedSpeedKmh;
            CriticalSpeedKmh = criticalSpeedkmh;
        }
    }
}
