/*
 * Wraps a read-only list of geofence previews. The list passed to the constructor is kept as is,
 * without copying.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.GeoZones
{
    public sealed class GeofencePreviewCollection
    {
        public IReadOnlyList<GeofencePreviewDto> Geofences { get; private set; }
        
        public GeofencePreviewCollection(IReadOnlyList<GeofencePreviewDto> geofences)
        {
            this.Geofences = geofences;
        }
    }
}
