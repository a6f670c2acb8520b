/*
 * Describes one exported speed profile: its name, the geofence ids it lists, and its allowed and
 * critical speeds in km/h. The constructor stores all values as given, with no check between the
 * two speeds.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedExportProfileDto
    {
        #region Profile Info

        public string Name { get; private set; }

        public IReadOnlyList<int> GeofenceIds { get; private set; }

        #endregion

        #region Speed Properties

        public double AllowedSpeedKmh { get; private set; }

        public double CriticalSpeedKmh { get; private set; }

        #endregion

        public SdSpeedExportProfileDto(string name, IReadOnlyList<int> geofenceIds, double allowedSpeedKmh, double criticalSpeedkmh)
        {
            Name = name;
            GeofenceIds = geofenceIds;
            AllowedSpeedKmh = allowedSpeedKmh;
            CriticalSpeedKmh = criticalSpeedkmh;
        }
    }
}
