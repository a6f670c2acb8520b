/*
 * Bundles speed profiles with geofence records in one object, so an export or an import carries
 * both lists together; the constructor stores the lists as given.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
    public class SdSpeedExportDto
    {
        public IReadOnlyList<SdSpeedExportProfileDto> SpeedProfiles { get; private set; }
        public IReadOnlyList<SdSpeedExportGeofenceDto> Geofences { get; private set; }

        public SdSpeedExportDto(IReadOnlyList<SdSpeedExportProfileDto> speedProfiles, IReadOnlyList<SdSpeedExportGeofenceDto> geofences)
        {
            SpeedProfiles = speedProfiles;
            Geofences = geofences;
        }
    }
}
