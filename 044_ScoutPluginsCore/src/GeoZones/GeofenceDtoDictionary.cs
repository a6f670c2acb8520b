/*
 * Holds a map from integer keys to arrays of geozone DTOs. It keeps the reference it is given,
 * without copying it.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.GeoZones
{
    public sealed class GeofenceDtoDictionary
    {
        public GeofenceDtoDictionary(IDictionary<int, GeozoneDto[]> geofencesByGroups)
        {
            GeofenceByGroups = geofencesByGroups;
        }
        
        public IDictionary<int, GeozoneDto[]> GeofenceByGroups { get; private set; }
    }
}
